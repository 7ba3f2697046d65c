/*
 * Holds references to player UI widgets and fills them from either user data or gatekeeper support
 * data. Any widget left null is skipped.
 */
using System;
using TALVORA.Text;
using UnityEngine.UI;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Common.UI;
using Peltevex.Http.Battle;
using Peltevex.Http.Summoner;
using Peltevex.Http.User;

namespace Peltevex.Utility
{
[Serializable]
public struct PlayerInfo
{
    public void set(
	SCUser user
	)
    {
	if( null != iconSummoner_ )
	{
	    // The summoner id is looked up in Context. If no summoner is found, the icon is hidden and
	    // no image is requested.
	    SCBD summoner = Context.FindSummoner( user.smn_id );
	    if( null != summoner )
	    {
		ImageLoader.Request(
		    iconSummoner_,
		    Common.Static.GetImageFilePath(
			Common.Static.Icon.SummonerIcon,
			summoner.img
			)
		    );
	    }else
	    {
		iconSummoner_.gameObject.SetActive(
		    false
		    );
	    }
	}
	if( null != labelLevel_ )
	{
	    // The level and rank labels show text looked up by the ID constants below.
	    labelLevel_.text = Manager.GetText(  TextID_LabelLevel );
	}
	if( null != labelRank_ )
	{
	    labelRank_.text = Manager.GetText(  TextID_LabelRank );
	}
	if( null != textName_ )
	{
	    textName_.text = user.name;
	}
	if( null != textLevel_ )
	{
	    // The numeric level is converted to text through the shared builder.
	    textLevel_.text =
		SharedStringBuilder.get().Append( user.lv )
		.ToString();
	}
	if( null != textRank_ )
	{
	    textRank_.text = user.rnk;
	}
	if( null != textRankName_ )
	{
	    textRankName_.text = user.rnknm;
	}
    }
    public void set(
	SCGateKeeperSupport support
	)
    {
	if( null != iconSummoner_ )
	{
	    SCBD summoner = Context.FindSummoner( support.smn_id );
	    if( null != summoner )
	    {
		// Support entries load the bust-up image rather than the summoner icon used for users.
		ImageLoader.Request(
		    iconSummoner_,
		    Common.Static.GetImageFilePath(
			Common.Static.Icon.SummonerBustup,
			summoner.img
			)
		    );
	    }else
	    {
		iconSummoner_.gameObject.SetActive(
		    false
		    );
	    }
	}
	// For support data only the image and the name are updated, so the level and rank widgets keep
	// their current text.
	if( null != textName_ )
	{
	    textName_.text = support.name;
	}
    }

    public RawImage iconSummoner_;
    public Text textName_;
    public Text labelLevel_;
    public Text textLevel_;
    public Text labelRank_;
    public Text textRank_;
    public Text textRankName_;

    public const string TextID_LabelLevel = "battle_label_level";
    public const string TextID_LabelRank  = "battle_label_rank";
}
}
