/*
 * Extends the devil list model with Buildup state: which menus are unlocked, pending tutorial
 * dramas and a notification list. IsOpen maps each BuildupType to a lock id checked through
 * Context, and GetOpenFlags turns that into an array the view reads by enum order. Scene fills the
 * tutorial properties and notifications from server responses and scene results, and Control nulls
 * each tutorial once played.
 */
using Peltevex.Game.DevilList;
using Peltevex.Http.Tutorial;
using System;
using System.Collections.Generic;
using Peltevex.Game.Chara;
using Peltevex.Common;
using Peltevex.Http.Notification;

namespace Peltevex.Scenes.Buildup
{
    public class Model : Peltevex.Game.DevilList.Model
    {
        public enum BuildupType
        {
            Enhance,
            Awaken,
            Learn,
            Evolve,
            Magatama,
            DevilSale,
            SkillPoint,
            DevilMagatama,
        }

        Peltevex.Http.Tutorial.SCInGameTutorial SkillTutorialData_;

        /// <summary>
        /// Cleared by Scene.ReceiveArgument, then filled by the notification request and by Boost
        /// results.
        /// </summary>
        public List<Peltevex.Http.Notification.SCNotification> notification_list =
            new List<Peltevex.Http.Notification.SCNotification>();

        public static string CharacterName { get { return Peltevex.Game.Chara.View.GetPath("himika"); } }

        public SCInGameTutorial SkillTutorialData
        {
            get { return SkillTutorialData_; }
            set { SkillTutorialData_ = value; }
        }

        public SCInGameTutorial MagaTutorialData { get; set; }

        public SCInGameTutorial EnhanceTutorialData { get; set; }

        public SCInGameTutorial EvoTutorialData { get; set; }

        public SCInGameTutorial UGTutorialData { get; set; }

        /// <summary>
        /// Enum.GetValues returns the members in value order, so flags[i] belongs to the member
        /// with value i. Example: flags[2] is Learn and flags[7] is DevilMagatama.
        /// </summary>
        public bool[] GetOpenFlags()
        {
            var array = (BuildupType[]) Enum.GetValues(typeof (BuildupType));
            var flags = new bool[array.Length];
            for (var i = 0; i < flags.Length; i++)
            {
                flags[i] = IsOpen(array[i]);
            }
            return flags;
        }

        /// <summary>
        /// Learn and SkillPoint share lock 26, Magatama and DevilMagatama share 29. Example: Evolve
        /// checks lock 25 and is open when that lock is not set. A type outside the switch is never
        /// open.
        /// </summary>
        public bool IsOpen(BuildupType type)
        {
            var openID = -1;
            //メニューのオープン条件と同じになるように設定してください
            switch (type)
            {
                case BuildupType.Enhance:
                    openID = 28;
                    break; //強化
                case BuildupType.Awaken:
                    openID = 27;
                    break; //覚醒
                case BuildupType.Learn:
                    openID = 26;
                    break; //魔法陣
                case BuildupType.SkillPoint:
                    openID = 26;
                    break; //スキルポイント
                case BuildupType.Evolve:
                    openID = 25;
                    break; //進化
                case BuildupType.Magatama:
                    openID = 29;
                    break; //魔法石
                case BuildupType.DevilMagatama:
                    openID = 29;
                    break; //魔法石（メニューと同じレベルなので同じ値を入れる）
                case BuildupType.DevilSale:
                    openID = 42;
                    break; //デビル売却
            }
            if (openID != -1) return !Context.IsLock(openID);
            else return false;
        }

        /// <summary>
        /// Appends without removing duplicates; Scene calls it only with a non-empty list.
        /// </summary>
        public void AddNotification(List<SCNotification> notification)
        {
            notification_list.AddRange(notification);
        }


    }
}
