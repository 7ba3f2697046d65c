/*
 * Plays the login bonus presentation: an optional FAQ segment, then regular, event and
 * time-limited bonus segments, then a closing video, after which the scene is left. Control.Play
 * works out which segments the model calls for, loads a text script for each through an asset
 * proxy, and ParseText turns each script line into an LBCommand that becomes a child of that
 * segment's root command. Each LBCommand runs as a skip check, then Init, Proc and Term, where the
 * base Proc plays the children in order. Built-in commands such as LB add further children in Init
 * at run time. All commands share one LBPlayer, which holds the views, the page mode and the skip
 * flag that cuts the remaining commands short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.Scene;
using Peltevex.Game.Faq;
using Peltevex.Game.LoginBonus;
using Peltevex.Http.LoginBonus;
using Peltevex.Utility;
using Peltevex.Http.Party;
using Peltevex.Sys.Scene;
using TALVORA.Ab;
using TALVORA.Common;
using TALVORA.Http;
using TALVORA.uGUI;

namespace Peltevex.Scenes.LoginBonus
{
    /// <summary>
    /// 引数.
    /// </summary>
    public class Argument
    {
        /// <summary>
        /// ログインボーナス.
        /// </summary>
        public SCLoginBonus loginBonus;

        /// <summary>
        /// FAQ名.
        /// </summary>
        public string faqName;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public Argument(SCLoginBonus loginBonus, string faqName)
        {
            this.loginBonus = loginBonus; ;
            this.faqName = faqName;
        }
    }

    /// <summary>
    /// 通信層.
    /// </summary>
    public class Connect
    {
    }

    /// <summary>
    /// 制御.
    /// </summary>
    public class Control : MonoBehaviour
    {
        private Scene scene_;               // 親.
        private Model model_;               // モデル.
        /// <summary>
        /// Set by the closing video step in Play; separate from LBPlayer's video view, which the
        /// opening command creates and clears.
        /// </summary>
        private MegakinVideoView megakinVideoView_; // Record動画/プレゼント表示

        /// <summary>
        /// Added in OnInit and shared with every command as the holder of views, page mode and the
        /// skip flag; OnInit must run before OnStart starts Play.
        /// </summary>
        private LBPlayer lbPlayer;          // ログインボーナス演出プレイヤー
        /// <summary>
        /// Each root is a plain LBCommand whose children come from its script; it must go through
        /// LoadFile before Play, because Play reads the skip flag through the player that LoadFile
        /// sets.
        /// </summary>
        private LBCommand commandFaq = new LBCommand();      // faq演出用コマンド列
        private LBCommand commandReguler = new LBCommand();  // 通常ログインボーナス演出用コマンド列
        private LBCommand commandEvent = new LBCommand();    // イベントログインボーナス演出用コマンド列
        private LBCommand commandLimitedStart = new LBCommand();   // タイムリミットログインボーナス開始演出用コマンド列
        private LBCommand commandLimitedEnd = new LBCommand();     // タイムリミットログインボーナス終了演出用コマンド列
        /// <summary>
        /// Keeps the component whose callback may still be pending so OnDestroy can detach it; the
        /// callback sets it back to null after a load.
        /// </summary>
        private LoadProxy proxy;            // ローダー

        /// <summary>
        /// Guards OnStart so the presentation coroutine starts only once, even if the scene is
        /// started again.
        /// </summary>
        private bool isFirst = true;
        //---------------------------------------------------------------------------
        /// <summary>
        /// 初期化.
        /// </summary>
        public void OnInit()
        {
            lbPlayer = gameObject.AddComponent<LBPlayer>();
            lbPlayer.Setup(model_);
        }

        /// <summary>
        /// 開始.
        /// </summary>
        public void OnStart()
        {
            if (isFirst)
            {
                isFirst = false;
                // finish runs after the closing video, or at once when the model has nothing to
                // show.
                StartCoroutine(Play(() =>
                {
                    EndLoginBonus();
                }));
            }
        }

        /// <summary>
        /// 制御開始.
        /// </summary>
        public void StartControl()
        {

        }

        /// <summary>
        /// 制御停止.
        /// </summary>
        public void StopControl()
        {
        }

        /// <summary>
        /// 終了.
        /// </summary>
        public void OnEnd()
        {
        }

        private bool IsMegakin()
        {
            // True when the character presentation is needed at all: a FAQ name or at least one
            // bonus kind.
            return IsLoginBonus() || IsFaq();
        }

        private bool IsFaq()
        {
            return !string.IsNullOrEmpty(model_.FaqName);
        }

        private bool IsLoginBonus()
        {
            // Regular and event bonuses count whenever they are non-null, but the limited array
            // must also be non-empty, so an empty array shows no limited segment.
            if (model_.LoginBonusRegular != null)
            {
                return true;
            }

            if (model_.LoginBonusEvents != null)
            {
                return true;
            }

            if (model_.LoginBonusLimited != null && model_.LoginBonusLimited.Length > 0)
            {
                return true;
            }

            return false;
        }

        private void EndLoginBonus()
        {
            // Reached only through the finish callback passed from OnStart.
            scene_.OnNextScene();  // ※：ここでログインボーナスが閉じる事で、スクリプトの終了処理が呼ばれる
        }

        // 演出再生
        private IEnumerator Play(Action finish)
        {
            // With no FAQ and no bonus, the callback runs in the same frame and no script or video
            // is loaded.
            if (!IsMegakin())
            {
                if (finish != null)
                {
                    finish();
                }
                yield break;
            }

            // ログインボーナスのセリフをスクリプトから読み込む
            yield return LoadSequenceFile();

            // All scripts finish loading before any segment plays. magakinIntro makes the opening
            // video play at most once: the first bonus segment plays it, and a FAQ counts as an
            // introduction, so no bonus segment plays it after the FAQ.
            bool magakinIntro = false;
            if (IsFaq())
            {
                magakinIntro = true;

                // FAQ
                lbPlayer.ResetSkip();
                // ResetSkip comes first so a skip from before this point does not make the FAQ
                // root return at once.
                yield return commandFaq.Play();

                // FAQでスキップボタンが押されていたらFAQを抜けた後ローディングまでスキップする
                if (lbPlayer.IsSkip)
                {
                    // The flag is cleared before the skip command because LBCommand.Play returns
                    // without doing anything while the flag is set.
                    lbPlayer.ResetSkip();

                    //  FAQからログインボーナス演出まで飛ばす演出
                    LBCommand command = LBCommand.CreateFactory(LBCommand.CommandType.FAQ_SKIP, lbPlayer);
                    yield return command.Play();
                }
                // Runs whether or not the FAQ was skipped, before the bonus screen is set up.
                MegakinControl.Remove();
            }

            // The shared bonus screen is set up once, before the per-kind segments below.
            if (IsLoginBonus())
            {
                // ログインボーナス画面を表示
                yield return lbPlayer.SetupLBMegakin();
            }

            // 通常ログインボーナス
            if (model_.LoginBonusRegular != null)
            {
                // メガキングのイントロムービー
                if (!magakinIntro)
                {
                    magakinIntro = true;
                    yield return MegakinVideoIntro();
                }

                lbPlayer.ResetSkip();
                // Example: day 7 with 7 items marks the last day, which WORD_COMP and ANIM_COMP
                // use to choose their alternate parameters in REGULAR mode.
                lbPlayer.IsRegulerLastDay = (model_.LoginBonusRegular.day == model_.LoginBonusRegular.items.Length); // 7日以上の時は最終日も7日

                // 通常ログインボーナス用のビューに書き換え
                lbPlayer.SetupRegulerView(model_.LoginBonusRegular);

                // ログインボーナス表示コマンドなど実行
                yield return commandReguler.Play();
            }

            // 期間限定ログインボーナス
            if (model_.LoginBonusEvents != null)
            {
                // メガキングのイントロムービー
                if (!magakinIntro)
                {
                    magakinIntro = true;
                    yield return MegakinVideoIntro();
                }

                // Each segment clears the skip flag, so skipping one segment does not skip the
                // next.
                lbPlayer.ResetSkip();
                
                // 表示ボードをビュー側で取得したデータを元に設定
                lbPlayer.SetupEventViews();

                // ログインボーナス表示コマンドなど実行
                yield return commandEvent.Play();
            }

            // タイムリミットログインボーナス
            if (model_.LoginBonusLimited != null && model_.LoginBonusLimited.Length > 0)
            {
                // メガキングのイントロムービー
                if (!magakinIntro)
                {
                    magakinIntro = true;
                    yield return MegakinVideoIntro();
                }

                // The flag is cleared only before both limited scripts, so a skip during the start
                // script also makes the end script return at once.
                lbPlayer.ResetSkip();

                // 表示ボードをビュー側で取得したデータを元に設定
                lbPlayer.SetupLimitedViews();

                // ログインボーナス開始表示コマンドなど実行
                yield return commandLimitedStart.Play();

                // ログインボーナス終了表示コマンドなど実行
                yield return commandLimitedEnd.Play();
            }

            // リザルトプレゼント
            // Record動画
            bool isDone = false;
            // The closing video is created on every path that reaches here; after a one-frame
            // wait, the loop yields until the AnimEnd callback sets isDone.
            megakinVideoView_ = MegakinVideoView.Create("login_bonus", false);
            yield return null;
            // 再生開始してアウト出来る状態になったら次に進む
            megakinVideoView_.AnimEnd(() =>
            {
                isDone = true;
            });
            while (isDone == false)
            {
                yield return null;
            }

            if (finish != null)
            {
                finish();
            }
        }

        // メガキングのイントロムービー
        private IEnumerator MegakinVideoIntro()
        {
            // Built in code rather than read from a script, so the intro does not depend on any
            // loaded text.
            LBCommand command = LBCommand.CreateFactory(LBCommand.CommandType.OPENING, lbPlayer);
            yield return command.Play();
        }

        // テキスト命令リストをロードして命令を連なる親に追加しておく
        private IEnumerator LoadSequenceFile()
        {
            // Files load in the same order as Play's segments; the limited scripts load whenever
            // the array is non-null, so both files are fetched even when Play later skips an empty
            // array.
            if (IsFaq())
            {
                yield return LoadFile(GetFaqFileName(), commandFaq);
            }
            if (model_.LoginBonusRegular != null)
            {
                yield return LoadFile(GetLoginBonusRegulerFileName(), commandReguler);
            }
            if (model_.LoginBonusEvents != null)
            {
                yield return LoadFile(GetLoginBonusEventFileName(), commandEvent);
            }
            if (model_.LoginBonusLimited != null)
            {
                yield return LoadFile(GetLoginBonusLimitedStartFileName(), commandLimitedStart);
                yield return LoadFile(GetLoginBonusLimitedEndFileName(), commandLimitedEnd);
            }
        }

        private string GetFaqFileName()
        {
            // Example: a FaqName of "abc" loads "abc.txt".
            return model_.FaqName + ".txt";
        }
        private string GetLoginBonusRegulerFileName()
        {
            return "login_bonus_reguler.txt";
        }

        private string GetLoginBonusEventFileName()
        {
            return "login_bonus_event.txt";
        }

        private string GetLoginBonusLimitedStartFileName()
        {
            return "login_bonus_limited_start.txt";
        }

        private string GetLoginBonusLimitedEndFileName()
        {
            return "login_bonus_limited_end.txt";
        }

        /// <summary>
        /// Parses into a fresh list, then gives it to the root command along with the player,
        /// replacing any earlier children instead of merging with them.
        /// </summary>
        private IEnumerator LoadFile(string file, LBCommand command)
        {
            List<LBCommand> commands = new List<LBCommand>();
            yield return LoadFile(file, commands);
            command.SetParam(lbPlayer);
            command.SetCommands(commands);
        }

        private IEnumerator LoadFile(string file, List<LBCommand> commands)
        {
            bool isDone = false;
            // One LoadProxy per GameObject is reused and onLoaded is overwritten on each call;
            // this relies on LoadSequenceFile waiting for each file before it starts the next.
            proxy = GetComponent<LoadProxy>();
            if (proxy == null)
            {
                proxy = gameObject.AddComponent<LoadProxy>();
            }
            proxy.onLoaded = (_obj, _proxy) =>
            {
                // A copy of the loaded object is cast to TextAsset; only when the cast succeeds is
                // the text parsed and isDone set, so any other result leaves the wait loop below
                // running.
                TextAsset txt = Instantiate(_obj) as TextAsset;
                if (txt != null)
                {
                    string str = Encoding.UTF8.GetString(txt.bytes);
                    ParseText(str, commands);
                    isDone = true;
                }

                proxy = null;
            };

            TALVORA.Ab.ProxyManager.Load(file, proxy, true, false);

            // Polls once per frame; only the callback ends the wait.
            while (isDone == false)
            {
                yield return null;
            }
        }

        // テキスト命令リストを分解して命令を返す
        private void ParseText(string str, List<LBCommand> commands)
        {
            // Cleared first so the list holds only this file's commands.
            commands.Clear();
            // Splitting on both characters means CRLF text yields empty entries between lines;
            // each has one empty word, maps to NONE and is dropped.
            string[] lines = str.Split('\r', '\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // Example: "word: a, b" splits into "word" and " a, b", giving WORD with
                // parameters "a" and "b". A line with more than one colon matches neither branch
                // and is ignored.
                string[] words = lines[i].Split(':');
                if (words.Length == 1)
                {
                    // Unknown names give NONE and add nothing.
                    LBCommand.CommandType commandType = GetCommandType(words[0].Trim());
                    if (commandType != LBCommand.CommandType.NONE)
                    {
                        commands.Add(LBCommand.CreateFactory(commandType, lbPlayer));
                    }
                }
                else if (words.Length == 2)
                {
                    LBCommand.CommandType commandType = GetCommandType(words[0].Trim());

                    // パラメータのスプリット
                    string[] param = words[1].Split(',');
                    for (int j = 0; j < param.Length; j++)
                    {
                        param[j] = param[j].Trim();
                    }
                    if (commandType != LBCommand.CommandType.NONE)
                    {
                        commands.Add(LBCommand.CreateFactory(commandType, lbPlayer, param));
                    }
                }
            }
        }

        private LBCommand.CommandType GetCommandType(string str)
        {
            // Only these names can appear in a script; FAQ_SKIP and the types after it have no
            // name here, so scripts cannot create them.
            LBCommand.CommandType type = LBCommand.CommandType.NONE;
            switch (str)
            {
                case "word": type = LBCommand.CommandType.WORD; break;
                case "word_rnd": type = LBCommand.CommandType.WORD_RND; break;
                case "word_comp": type = LBCommand.CommandType.WORD_COMP; break;
                case "out": type = LBCommand.CommandType.OUT; break;
                case "anim": type = LBCommand.CommandType.ANIM; break;
                case "anim_comp": type = LBCommand.CommandType.ANIM_COMP; break;
                case "wait": type = LBCommand.CommandType.WAIT; break;
                case "lb_in": type = LBCommand.CommandType.LB_IN; break;
                case "lb": type = LBCommand.CommandType.LB; break;
                case "lb_out": type = LBCommand.CommandType.LB_OUT; break;

                case "opening": type = LBCommand.CommandType.OPENING; break;

                case "faq_title": type = LBCommand.CommandType.FAQ_TITLE; break;
                case "faq_in": type = LBCommand.CommandType.FAQ_IN; break;
                case "topic_in": type = LBCommand.CommandType.TOPIC_IN; break;
                case "faq_ss": type = LBCommand.CommandType.FAQ_SS; break;
                case "faq_out": type = LBCommand.CommandType.FAQ_OUT; break;
            }
            return type;
        }

        private void OnDestroy()
        {
            // Detaches the callback so a load that finishes after destruction does not parse into
            // this component or set its flags.
            if (proxy != null)
            {
                proxy.onLoaded = null;
                proxy = null;
            }
        }
    }

    // ログインボーナス演出の各処理となるコマンドの基底
    public class LBCommand : ILBCommand
    {
        public enum CommandType
        {
            /// <summary>
            /// NONE has no case in CreateFactory, which then returns null.
            /// </summary>
            NONE = 0,
            WORD,           // 吹き出しを表示
            WORD_RND,       // 吹き出しをランダム表示
            WORD_COMP,      // 期間限定ログインボーナスの最終日判定後、吹き出し表示
            OUT,            // メガキング退場
            ANIM,           // スパイン再生
            ANIM_COMP,      // 期間限定ログインボーナスの最終日判定後、スパイン再生
            WAIT,           // 指定された秒数、待機
            LB_IN,          // ログインボーナス出現演出
            LB,             // ログインボーナス制御
            LB_OUT,         // ログインボーナスを閉じる演出
            OPENING,        // メガキング登場
            FAQ_TITLE,      // faqのタイトル表示
            FAQ_IN,         // faq出現演出
            TOPIC_IN,       // 気まぐれトピック出現演出
            FAQ_SS,         // スライドショー
            FAQ_OUT,        // faq退場演出
            FAQ_SKIP,       // faq演出をスキップするときの挙動
            /// <summary>
            /// From here on, types are added by the Init methods of LB, PLAY_REGULER, PLAY_EVENTS,
            /// PLAY_EVENT and PLAY_LIMITEDS.
            /// </summary>
            PLAY_REGULER,
            PLAY_EVENTS,
            PLAY_EVENT,
            PLAY_LIMITEDS,
            PLAY_LIMITED,
            STAMP_ANIM,
            NEXT_STAMP_ANIM,
            CLOSE_LB,
        }

        // 全コマンド共通で保持
        protected LBPlayer lbPlayer;
        /// <summary>
        /// Never null after SetParam, so subclasses test Length directly.
        /// </summary>
        protected string[] param;
        /// <summary>
        /// Nesting depth: Proc sets each child to its parent's level plus one, and roots keep 0.
        /// </summary>
        protected int level;
        /// <summary>
        /// Starts empty, so a command built by CreateFactory has no children unless its Init adds
        /// them; SetCommands replaces the list.
        /// </summary>
        protected List<LBCommand> commands = new List<LBCommand>();

        // 初期化
        public void SetParam(LBPlayer lbPlayer, params string[] param)
        {
            this.lbPlayer = lbPlayer;
            this.param = param == null ? new string[] { } : param;
        }

        public void SetCommands(List<LBCommand> commands)
        {
            this.commands = commands;
        }

        // 演出コマンドの動作をまとめた流れ
        public IEnumerator Play()
        {
            // The flag is read only on entry: a skipped command runs neither Init nor Term, while
            // a command already inside Proc carries on, and its later children return early.
            if (IsSkip())
            {
                yield break;
            }

            // 従来通り初期化、実行、終了
            Init();
            // Init runs just before Proc, so children that Init appends are played by this same
            // Proc call.
            yield return Proc();
            Term();
        }

        // スキップ判定
        public bool IsSkip()
        {
            return lbPlayer.IsSkip;
        }

        // 初期化
        virtual public void Init()
        {
        }

        // 実行
        virtual public IEnumerator Proc()
        {
            // コマンドリストを元に再生
            foreach (LBCommand command in commands)
            {
                // Children run one after another, each waiting for the previous one to finish.
                command.level = level + 1;
                yield return command.Play();
            }
        }

        // 終了
        virtual public void Term()
        {
        }

        // ファクトリー
        public static LBCommand CreateFactory(LBCommand.CommandType commandType, LBPlayer lbPlayer, params string[] param)
        {
            LBCommand command = null;
            switch (commandType)
            {
                case LBCommand.CommandType.WORD:
                    command = new LBCommandWord();
                    break;
                case LBCommand.CommandType.WORD_RND:
                    command = new LBCommandWordRnd();
                    break;
                case LBCommand.CommandType.WORD_COMP:
                    command = new LBCommandWordComp();
                    break;
                case LBCommand.CommandType.OUT:
                    command = new LBCommandOut();
                    break;
                case LBCommand.CommandType.ANIM:
                    command = new LBCommandAnim();
                    break;
                case LBCommand.CommandType.ANIM_COMP:
                    command = new LBCommandAnimComp();
                    break;
                case LBCommand.CommandType.WAIT:
                    command = new LBCommandWait();
                    break;
                case LBCommand.CommandType.LB_IN:
                    command = new LBCommandLBIn();
                    break;
                case LBCommand.CommandType.LB:
                    command = new LBCommandLB();
                    break;
                case LBCommand.CommandType.LB_OUT:
                    command = new LBCommandLBOut();
                    break;
                case LBCommand.CommandType.OPENING:
                    command = new LBCommandOpening();
                    break;
                case LBCommand.CommandType.FAQ_TITLE:
                    command = new LBCommandTitle();
                    break;
                case LBCommand.CommandType.FAQ_IN:
                    command = new LBCommandFaqIn();
                    break;
                case LBCommand.CommandType.TOPIC_IN:
                    command = new LBCommandTopicIn();
                    break;
                case LBCommand.CommandType.FAQ_SS:
                    command = new LBCommandFaqSS();
                    break;
                case LBCommand.CommandType.FAQ_OUT:
                    command = new LBCommandFaqOut();
                    break;
                case LBCommand.CommandType.FAQ_SKIP:
                    command = new LBCommandFaqSkip();
                    break;
                case LBCommand.CommandType.PLAY_REGULER:
                    command = new LBCommandPlayReguler();
                    break;
                case LBCommand.CommandType.PLAY_EVENTS:
                    command = new LBCommandPlayEvents();
                    break;
                case LBCommand.CommandType.PLAY_EVENT:
                    command = new LBCommandPlayEvent();
                    break;
                case LBCommand.CommandType.PLAY_LIMITEDS:
                    command = new LBCommandPlayLimiteds();
                    break;
                case LBCommand.CommandType.PLAY_LIMITED:
                    command = new LBCommandPlayLimited();
                    break;
                case LBCommand.CommandType.STAMP_ANIM:
                    command = new LBCommandStampAnim();
                    break;
                case LBCommand.CommandType.NEXT_STAMP_ANIM:
                    command = new LBCommandNextStampAnim();
                    break;
                case LBCommand.CommandType.CLOSE_LB:
                    command = new LBCommandCloseLB();
                    break;
            }

            // Types without a case, NONE included, give null; with no extra arguments C# passes an
            // empty params array, not null.
            if (command != null)
            {
                command.SetParam(lbPlayer, param);
            }
            return command;
        }
    }

    public class LBCommandWord : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Two or three parameters go straight to PlayBalloon, with the third defaulting to
            // null; any other count shows nothing.
            if (param.Length == 2)
            {
                // 吹き出し表示
                yield return lbPlayer.PlayBalloon(param[0], param[1], null, lbPlayer);
            }
            else if (param.Length == 3)
            {
                // 吹き出し表示
                yield return lbPlayer.PlayBalloon(param[0], param[1], param[2], lbPlayer);
            }
        }
    }

    public class LBCommandWordRnd : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            int length = param.Length;
            if (length >= 2)
            {
                // 吹き出しをランダムで選ぶ
                int count = length / 2;
                // Parameters form pairs, and an odd count adds one trailing value used with every
                // pair. Example: 5 parameters give count 2 and rnd 0 or 2, so param[0..1] or
                // param[2..3] is shown with param[4] as the third argument.
                int rnd = UnityEngine.Random.Range(0, count) * 2;

                if (length % 2 == 0)
                {
                    // 吹き出し表示
                    yield return lbPlayer.PlayBalloon(param[rnd], param[rnd + 1], null, lbPlayer);
                }
                else
                {
                    // 吹き出し表示
                    yield return lbPlayer.PlayBalloon(param[rnd], param[rnd + 1], param[param.Length - 1], lbPlayer);
                }
            }
        }
    }

    public class LBCommandWordComp : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // LIMITED mode, like any mode without a case, leaves isLastDay false, so the first
            // pair is used.
            bool isLastDay = false;

            // ビューモードで最終日判定処理を分ける
            switch (lbPlayer.pageMode)
            {
                case LBPlayer.PageMode.REGULAR:
                    isLastDay = lbPlayer.IsRegulerLastDay;
                    break;
                case LBPlayer.PageMode.EVENT:
                    isLastDay = lbPlayer.IsEventLastDay;
                    break;
                case LBPlayer.PageMode.LIMITED:
                    break;
            }

            // Example: on the last day with 5 parameters, index is 2, so param[2] and param[3] are
            // shown with param[4]; with fewer than 4 parameters the first pair is used even on the
            // last day.
            int length = param.Length;
            if (length >= 2)
            {
                // 日が最終日か判定
                int index = (isLastDay && length >= 4) ? 2 : 0;

                string charaNameAB = length >= 5 ? param[4] : null;
                
                // 吹き出し表示
                yield return lbPlayer.PlayBalloon(param[index], param[index + 1], charaNameAB, lbPlayer);
            }
        }
    }

    public class LBCommandOut : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            yield return lbPlayer.megakinCtrl_.Out(lbPlayer);
        }
    }

    public class LBCommandAnim : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Exactly one parameter names the animation; any other count does nothing.
            if (param.Length == 1)
            {
                lbPlayer.megakinCtrl_.SpineAnim(param[0]);
            }
        }
    }

    public class LBCommandAnimComp : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            bool isLastDay = false;

            // ビューモードで最終日判定処理を分ける
            switch (lbPlayer.pageMode)
            {
                case LBPlayer.PageMode.REGULAR:
                    isLastDay = lbPlayer.IsRegulerLastDay;
                    break;
                case LBPlayer.PageMode.EVENT:
                    isLastDay = lbPlayer.IsEventLastDay;
                    break;
                case LBPlayer.PageMode.LIMITED:
                    break;
            }

            // Example: on the regular last day with two names the second one plays, otherwise the
            // first.
            if (param.Length >= 2)
            {
                // 日が最終日か判定
                int index = isLastDay ? 1 : 0;
                lbPlayer.megakinCtrl_.SpineAnim(param[index]);
            }
        }
    }

    public class LBCommandWait : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            if (param.Length == 1)
            {
                float seconds = 0;
                // The invariant culture makes "1.5" parse as 1.5 in any locale; a failed parse
                // leaves seconds at 0.
                float.TryParse(param[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
                yield return lbPlayer.WaitForSeconds(seconds, lbPlayer);
            }
        }
    }

    public class LBCommandLBIn : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Without the bonus view nothing plays; short skip is switched on only while the entry
            // animation runs.
            if (lbPlayer.view_ == null)
            {
                yield break;
            }
            if (lbPlayer.pageView_ != null)
            {
                // 出現演出
                lbPlayer.EnableShortSkip(true);
                yield return lbPlayer.pageView_.Entry(lbPlayer);
                lbPlayer.EnableShortSkip(false);
            }
        }
    }

    public class LBCommandLB : LBCommand
    {
        public override void Init()
        {
            base.Init();

            // ログインボーナス内容を表示して、押下時に次のコマンドに進む

            switch (lbPlayer.pageMode)
            {
                // The child is chosen from lbPlayer.pageMode when this command starts, so the same
                // script line plays regular, event or limited pages; a mode without a case adds
                // nothing.
                case LBPlayer.PageMode.REGULAR:
                    commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.PLAY_REGULER, lbPlayer));
                    break;
                case LBPlayer.PageMode.EVENT:
                    commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.PLAY_EVENTS, lbPlayer));
                    break;
                case LBPlayer.PageMode.LIMITED:
                    commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.PLAY_LIMITEDS, lbPlayer));
                    break;
            }
        }

        /// <inheritdoc />
        public override IEnumerator Proc()
        {
            yield return base.Proc();
        }
    }

    public class LBCommandLBOut : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // The out animation is started but not awaited, and DestroyLBView runs right after it;
            // only a missing view_ prevents DestroyLBView, so it still runs when pageView_ is
            // missing.
            if (lbPlayer.view_ == null)
            {
                yield break;
            }
            if (lbPlayer.pageView_ != null)
            {
                // 退場演出
                lbPlayer.EnableShortSkip(true);
                lbPlayer.pageView_.Out(null);
                lbPlayer.EnableShortSkip(false);
            }

            lbPlayer.DestroyLBView();
        }

        public override void Term()
        {
            base.Term();
        }
    }

    public class LBCommandOpening : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // お知らせとして一度しか再生しない場合は既存流用できず負担になるので
            // 仕組みは同じ別のコードを用意

            lbPlayer.megakinVideoView_ = MegakinVideoView.Create("login_bonus", false);
            // One frame passes after the view is created, before its entry plays; the reference is
            // cleared afterwards so the player no longer holds the finished view.
            yield return null;
            yield return lbPlayer.megakinVideoView_.EntryMegakinVideo(null, lbPlayer);
            yield return lbPlayer.megakinVideoView_.OutMegakinVideo();
            lbPlayer.megakinVideoView_ = null;
        }
    }

    public class LBCommandTitle : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Exactly one parameter is used as the FAQ title.
            if (param.Length == 1)
            {
                lbPlayer.faqView_.SetTitle(param[0]);
            }
        }
    }

    public class LBCommandFaqIn : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // 出現演出
            lbPlayer.SetupFaq();
            // Waits one frame after SetupFaq, then until the FAQ view reports its spine loaded,
            // before playing the entry.
            yield return null;
            yield return new WaitWhile(() => { return !lbPlayer.faqView_.IsSpineLoaded(); });
            yield return lbPlayer.faqView_.EntryFaq(lbPlayer);
        }
    }

    /// <summary>
    /// After the topic entry the FAQ view's skip control is switched on, so skipping is offered
    /// from this point of the FAQ script.
    /// </summary>
    public class LBCommandTopicIn : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // 出現演出
            yield return lbPlayer.faqView_.EntryTopic(lbPlayer);

            // トピック以降はスキップ下部分表示
            lbPlayer.faqView_.EnableSkip(true);
        }
    }

    public class LBCommandFaqSS : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Exactly one parameter names the slideshow; other counts do nothing.
            if (param.Length == 1)
            {
                // 指定されたスライドショーを再生
                yield return lbPlayer.faqView_.DispSS(param[0], lbPlayer);
            }
        }
    }

    public class LBCommandFaqOut : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // 退場演出
            yield return lbPlayer.faqView_.OutFaq(lbPlayer);
        }
    }

    public class LBCommandFaqSkip : LBCommand
    {
        public override IEnumerator Proc()
        {
            // Control runs this only after clearing the skip flag; if the flag were still set,
            // Play would return before this animation.
            yield return base.Proc();

            // スキップ演出
            yield return lbPlayer.faqView_.SkipFaq();
        }
    }

    public class LBCommandPlayReguler : LBCommand
    {
        public override void Init()
        {
            base.Init();

            // Plays today's stamp, then the next day's stamp if there is one; Proc then waits for
            // a touch before the command ends.
            commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.STAMP_ANIM, lbPlayer));
            commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.NEXT_STAMP_ANIM, lbPlayer));
        }

        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // 押下で次のコマンドへ
            yield return lbPlayer.TouchWaitPage();
        }
    }

    public class LBCommandPlayEvents : LBCommand
    {
        public override void Init()
        {
            base.Init();

            // 2つ目以降は前のページを閉じてから再生する
            for (int i = 0; i < lbPlayer.EventNum; i++)
            {
                // Example: EventNum 3 gives PLAY_EVENT "0", CLOSE_LB, PLAY_EVENT "1", CLOSE_LB,
                // PLAY_EVENT "2", so pages are closed only between pages and the last one stays
                // open; EventNum 0 adds nothing.
                if (i > 0)
                {
                    commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.CLOSE_LB, lbPlayer));
                }
                commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.PLAY_EVENT, lbPlayer, i.ToString()));
            }
        }
    }

    public class LBCommandPlayEvent : LBCommand
    {
        public override void Init()
        {
            base.Init();

            commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.STAMP_ANIM, lbPlayer));
            commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.NEXT_STAMP_ANIM, lbPlayer));
        }

        public override IEnumerator Proc()
        {
            // Unlike the other overrides, this one switches page before the children run, so the
            // stamp commands act on the selected page; a missing or non-numeric index becomes 0.
            int index = 0;
            int.TryParse(param.Length > 0 ? param[0] : null, out index);
            yield return lbPlayer.ChangePage(index);

            yield return base.Proc();

            yield return lbPlayer.TouchWaitPage();
        }
    }

    public class LBCommandPlayLimiteds : LBCommand
    {
        public override void Init()
        {
            base.Init();

            // Same layout as PLAY_EVENTS but driven by LimitedNum; PLAY_LIMITED reuses
            // PLAY_EVENT's page change, stamps and touch wait.
            for (int i = 0; i < lbPlayer.LimitedNum; i++)
            {
                if (i > 0)
                {
                    commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.CLOSE_LB, lbPlayer));
                }
                commands.Add(LBCommand.CreateFactory(LBCommand.CommandType.PLAY_LIMITED, lbPlayer, i.ToString()));
            }
        }
    }

    // 限定ページもイベントページと同じ流れで再生する
    public class LBCommandPlayLimited : LBCommandPlayEvent
    {
    }

    public class LBCommandStampAnim : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            if (lbPlayer.pageView_ != null)
            {
                // 今日のスタンプ
                lbPlayer.EnableShortSkip(true);
                yield return lbPlayer.pageView_.PlayStamp(lbPlayer);
                lbPlayer.EnableShortSkip(false);
            }
        }
    }

    public class LBCommandNextStampAnim : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Plays only when the page view reports a next day; short skip is on during the
            // animation, as in the other stamp and entry steps.
            if (lbPlayer.pageView_ != null && lbPlayer.pageView_.IsNextDay())
            {
                // 次の日のスタンプ
                lbPlayer.EnableShortSkip(true);
                yield return lbPlayer.pageView_.PlayNextStamp(lbPlayer);
                lbPlayer.EnableShortSkip(false);
            }
        }
    }

    public class LBCommandCloseLB : LBCommand
    {
        public override IEnumerator Proc()
        {
            yield return base.Proc();

            // Waits for ClosePage before the next PLAY_EVENT or PLAY_LIMITED changes page.
            yield return lbPlayer.ClosePage();
        }
    }
}
