/*
 * A figure on the map, built from one of three prefabs by type. It reports button clicks with the
 * index it was created with. It exposes its hit rect and balloon anchors, which are used to lay
 * out figures, and it spawns reward items under its reward root.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Social
{
    public class TriManView : MonoBehaviour
    {
        [SerializeField]
        Animator anim;
        [SerializeField]
        RectTransform hitRect;
        [SerializeField]
        Button btn;
        public System.Action<int> onClick;
        [SerializeField]
        Transform[] balloonRoots;
        public Transform[] BalloonRoots { get { return balloonRoots; } }

        [SerializeField]
        Transform trsRewardRoot;
        [SerializeField]
        Transform trsRewardEffect;

        [SerializeField]
        string animStateName = "triman_entry";



        public enum TriManType
        {
            Dummy,
            Friend,
            OtherFriend,
        }

        /// <summary>
        /// Any TriManType gets a matching prefab path. The view is parented to target and reset in
        /// Setup.
        /// </summary>
        public static TriManView Create(TriManType triManType, Transform target, int idx)
        {
            string prefab = "Prefabs/Social/";
            switch ( triManType )
            {
            case TriManType.Dummy: prefab += "tri_man"; break;
            case TriManType.Friend: prefab += "tri_man_friend"; break;
            case TriManType.OtherFriend: prefab += "tri_man_other_friend"; break;
            }

            var v = Manager.Create<TriManView>(prefab, target);
            v.Setup(target, idx);
            return v;
        }


        /// <summary>
        /// Starts the entry state at a random point of its clip so that several figures do not
        /// animate in step.
        /// </summary>
        public void OnEntry()
        {
            if ( anim != null )
            {
                anim.Play(animStateName, -1, UnityEngine.Random.Range(0f, 1f));
            }
        }

        public void OnOut()
        {
            if ( anim != null )
            {
                anim.SetTrigger("out");
            }
        }


        public RectTransform GetHitRect()
        {
            return hitRect;
        }



        public class RewardArg
        {
            public int index;
            public Http.Prize.SCPrize prize;
            public Transform iconTarget;
            public Transform destTarget;
            public Action finish;
        }
        /// <summary>
        /// Only prize, destTarget and finish are used. The reward is created under trsRewardRoot in
        /// the "map" group, and the view returned by Create is not kept.
        /// </summary>
        public void CreateRewardItem(RewardArg rewardArg)
        {
            RewardItem.Create(rewardArg.prize, rewardArg.destTarget, rewardArg.finish, trsRewardRoot, "map");
        }
        

        public void SetRewardEffect(bool isRewardEffect)
        {
            if ( trsRewardEffect != null )
            {
                trsRewardEffect.gameObject.SetActive(isRewardEffect);
            }
        }



        void Setup(Transform target, int idx)
        {
            // 座標、スケール
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;

            // Setup is only called from Create, so one listener is added per instance. onClick is
            // read at click time, so it can be assigned after Create.
            btn.onClick.AddListener(() =>
            {
                if ( onClick != null ) { onClick(idx); }
            });
        }
    }
}
