/*
 * Loads the member position bar prefab under a given parent and labels it with localized text and
 * a color chosen from the member's position in the guild.
 */
using UnityEngine;
using UnityEngine.UI;
using Peltevex.Sys.UI;

namespace Peltevex.Game.Guild.Member
{
    public class PositionbarView : MonoBehaviour
    {
        #region accessor

        [SerializeField] private Text txtPosition;
        [SerializeField] private Color clrLeader = Color.white;
        [SerializeField] private Color clrMember = Color.white;

        #endregion accessor

        #region method

        // ビューの作成
        //
        //	@param int 団内での役職
        //	@param Transform 親のTransform
        //	@return PositionbarView
        //
        public static PositionbarView Create(int position, Transform root)
        {
            var positionbar_view = Manager.Create<PositionbarView>(
                "Prefabs/Guild/Member/guild_member_position_bar",
                root, 
                null, null, 
                TALVORA.uGUI.Layer.UI, false);
            positionbar_view.Setup(position);
            return positionbar_view;
        }

        // ビューのセットアップ
        //
        //	@param int 団内での役職
        //
        public void Setup(int position)
        {
            var textname = "guild_member_position_";
            // Only position 1 counts as a regular member; every other value gets the leader text
            // and clrLeader.
            if (position == 1)
            {
                textname += "member";
                txtPosition.color = clrMember;
            }
            else
            {
                textname += "leader";
                txtPosition.color = clrLeader;
            }
            // The key is the prefix plus "member" or "leader", looked up through the localized
            // text manager.
            txtPosition.text = TALVORA.Text.Manager.GetText(textname);
        }
        
        #endregion method
    }
}
