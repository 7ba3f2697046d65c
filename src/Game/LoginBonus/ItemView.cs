/*
 * Shows one login bonus reward cell: the prize, a day label, a frame for the fifth or last day,
 * and optional stamp and next-reward animations. Create instantiates the prefab through the UI
 * manager and hands the InitParam to Setup. PlayStampIcon and PlayNextIcon start the icon
 * animations and report completion through the animation event receivers. The Set and Reset skip
 * methods switch those animators between 1000x and normal speed.
 */
using TALVORA.Common;
using TALVORA.uGUI;
using Peltevex.Common.Animation;
using Peltevex.Game.Prize;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.LoginBonus
{
/////////////////////////////////////////////////////////////
/// <summary>
/// ログインボーナスアイテム
/// </summary>
public class ItemView : MonoBehaviour
{
    //////////////////////////////////////////////
    // 参照項目.
    //------------------------------------------
    /// <summary>【スタンプアニメーター】</summary>
    [SerializeField]
    private Animator					animStamp		= null;
    /// <summary>【スタンプイベントレシーバー】</summary>
    [SerializeField]
    private EventReceiver				animStampEvent	= null;
    /// <summary>【スタンプルートTrs】</summary>
    [SerializeField]
    private Transform					trsStamp		= null;
    /// <summary>【ネクスト(報酬バナー)アニメーター】</summary>
    [SerializeField]
    private Animator					animNext		= null;
    /// <summary>【ネクストイベントレシーバー】</summary>
    [SerializeField]
    private EventReceiver				animNextEvent	= null;
    /// <summary>【ネクスト(報酬バナー)ルートTrs】</summary>
    [SerializeField]
    private Transform					trsNext			= null;
    /// <summary>【アイテムルートTrs】</summary>
    [SerializeField]
    private Transform					trsItemRoot		= null;
    /// <summary>【枠(５日目)ルートTrs】</summary>
    [SerializeField]
    private Transform					trsFrameDay5	= null;
    /// <summary>【枠(最後)ルートTrs】</summary>
    [SerializeField]
    private Transform					trsFrameLast	= null;
    /// <summary>【日数通常テキスト】</summary>
    [SerializeField]
    private Text						txtDayNormal	= null;
    /// <summary>【日数（５日目）テキスト】</summary>
    [SerializeField]
    private Text						txtDay5			= null;
    /// <summary>【日数（最後）テキスト】</summary>
    [SerializeField]
    private Text						txtDayLast		= null;

    /////////////////////////////////////////////////
    // サブオブジェクト
    //----------------------------------------------
    /// <summary>
    /// 表示情報
    /// </summary>
    public class InitParam
    {
        /// <summary>
        /// アイテム.
        /// </summary>
        public SCPrize item;
        /// <summary>
        /// インデックス
        /// </summary>
        public int index;
        /// <summary>
        /// 日数
        /// </summary>
        public int day;
        /// <summary>
        /// フレームタイプ
        /// </summary>
        public FrameType frameType;
        /// <summary>
        /// スタンプ表示するかどうか
        /// </summary>
        public bool isDispStamp;
    }

    /// <summary>
    /// フレームの表示タイプ
    /// </summary>
    public enum FrameType
    {
        /// <summary>
        /// NONE shows the normal day text and no frame, while DAY5 and LAST each show their own
        /// text and frame.
        /// </summary>
        NONE	= 0,
        DAY5	= 1,
        LAST	= 2,
    }

    /////////////////////////////////////////////////
    // パブリックメソッド
    //----------------------------------------------
    /// <summary>
    /// ログインボーナスアイテムを作成する。
    /// </summary>
    public static ItemView Create( InitParam param, Transform parent )
    {
        ItemView _view = Sys.UI.Manager.Create<ItemView>( "Prefabs/LoginBonus/login_bonus_item", parent, null, null, Layer.UI, false );
        _view.Setup( param );
        return _view;
    }

    /// <summary>
    /// スタンプアイコンを表示します。
    /// 表示完了したとき、finishCBで通知
    /// </summary>
    public void PlayStampIcon(System.Action finish)
    {
        trsStamp.gameObject.SetActive( true );
        // Each call replaces the receiver's handler, so only the latest finish callback is used.
        // The int argument is ignored, and finish runs every time the handler does.
        animStampEvent.onEvent = (int _value)=>{
            if(finish != null){ finish(); }
        };
        animStamp.SetTrigger("entry");
    }

    /// <summary>
    /// ネクストアイコンを表示します。
    /// 表示完了したとき finishCBで通知
    /// </summary>
    public void PlayNextIcon(System.Action finish)
    {
        trsNext.gameObject.SetActive( true );
        animNextEvent.onEvent = (int _value)=>{
            if(finish != null){ finish(); }
        };
        animNext.SetTrigger("entry");
    }

    /// <summary>
    /// スタンプアイコンの再生速度を早める。
    /// </summary>
    public void SetStampSkip()
    {
        // At 1000x, a one-second animation takes about a millisecond, so it ends by the next
        // frame.
        animStamp.speed = 1000.0f;
    }
    
    /// <summary>
    /// スタンプアイコンの再生速度をもとに戻す。
    /// </summary>
    public void ResetStampSkip()
    {
        animStamp.speed = 1.0f;
    }

    /// <summary>
    /// ネクストアイコンの再生速度を早める。
    /// </summary>
    public void SetNextStampSkip()
    {
        animNext.speed = 1000.0f;
    }

    /// <summary>
    /// ネクストアイコンの再生速度をもとに戻す。
    /// </summary>
    public void ResetNextStampSkip()
    {
        animNext.speed = 1.0f;
    }

    /////////////////////////////////////////////////
    // プライベートメソッド
    //----------------------------------------------
    private void Setup( InitParam param )
    {
        // The created control is not stored. The call only sets up the prize display under
        // trsItemRoot.
        new Prize.Control( param.item, trsItemRoot, string.Empty, true, false, false ,string.Empty);

        txtDayNormal.gameObject.SetActive(param.frameType == FrameType.NONE);
        txtDay5.gameObject.SetActive(param.frameType == FrameType.DAY5);
        txtDayLast.gameObject.SetActive(param.frameType == FrameType.LAST);

        // A day of 0 or less leaves the label text as it is in the prefab, but the visibility set
        // above still applies.
        if(param.day > 0)
        {
            Text _txt = null;
            switch(param.frameType)
            {
                case FrameType.NONE:
                    _txt = txtDayNormal;
                    break;
                case FrameType.DAY5:
                    _txt = txtDay5;
                    break;
                case FrameType.LAST:
                    _txt = txtDayLast;
                    break;
            }
            if (_txt != null)
            {
                // A day of 3 passes "3" as the argument of the login_bonus_day text.
                _txt.text = TALVORA.Text.Manager.GetText("login_bonus_day", param.day.ToString());
            }
        }
        
        trsFrameDay5.gameObject.SetActive(param.frameType == FrameType.DAY5);
        trsFrameLast.gameObject.SetActive(param.frameType == FrameType.LAST);


        // A stamp that is already earned plays its entry animation at 1000x, so the cell shows it
        // finished at once. The speed stays at 1000 until ResetStampSkip.
        if(param.isDispStamp){
            trsStamp.gameObject.SetActive( true );
            animStamp.SetTrigger("entry");
            animStamp.speed = 1000.0f;
        }
    }
}
}
