/*
 * Plays the "resource gained" feedback: an optional particle effect, loaded by name, flies from a
 * start transform to a target, and then a popup shows the signed amount and the resource icon.
 * Create drives everything from the PlayEffect coroutine. It waits for the asset to load and for
 * the effect's hit delay, raises onStartCountUp, shows the popup, and then tears both down.
 * CreatePopup skips the effect and leaves the caller to update it with AddPopup and close it with
 * OutPopup. The object destroys itself only after the popup's out animation reports its event and
 * the loaded effect is gone.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Peltevex.Game.PlayerInfo{
  /// <summary>
  /// リソース欄のアニメーション
  /// </summary>
  public class ResourceViewAnim : MonoBehaviour{
    /// <summary>
    /// カウントアップ開始時に通知の続きに登録したいタイミングを通知
    /// </summary>
    public Action<Model.ValueType, int> onStartCountUp = null;

    [Serializable]
    public class Effect{
      /// <summary>
      /// PlayEffect matches entries against the requested type and falls back to the first entry,
      /// so the array needs at least one entry.
      /// </summary>
      public Model.ValueType type;
      /// <summary>
      /// The asset name is handed to the proxy loader; an empty name skips the particle effect and
      /// goes straight to the popup.
      /// </summary>
      public string effectName;
      /// <summary>
      /// Only the difference max minus min is used, as the span of amounts that GetEffectAmount
      /// maps onto the emission rate.
      /// </summary>
      public float effectMinValue;
      public float effectMaxValue;
    }
    [SerializeField] private Animator animPopup = null;
    [SerializeField] private Common.Animation.EventReceiver animPopupEvent = null;
    [SerializeField] private Effect[] effects = null;
    [SerializeField] private Text txtNum = null;
    [SerializeField] private RawImage rimg = null;

    private GameObject effect_go = null;
    private Transform effectRoot = null;
    private Transform startTrs = null;
    private Transform targetTrs = null;
    /// <summary>
    /// Signed amount shown in the popup, passed to onStartCountUp and used to scale the particle
    /// count.
    /// </summary>
    private int addValue;
    /// <summary>
    /// Total effect duration read from the loaded asset; PlayEffect waits out the part left after
    /// the hit delay before destroying the effect.
    /// </summary>
    private float timeLength;
    /// <summary>
    /// Delay from the effect's start until the count-up begins, clamped so it never exceeds
    /// timeLength.
    /// </summary>
    private float coinTimeLength;
    /// <summary>
    /// Set by the out-animation event; a non-forced DeleteThis will not destroy the object until
    /// this is true.
    /// </summary>
    private bool isAnimPopupFinish = false;
    private IEnumerator coroutinePlayEffect = null;
    /// <summary>
    /// The load callback sets this to true, which releases the WaitUntil in PlayEffect.
    /// </summary>
    private bool isLoadAB = false;
    /// <summary>
    /// Held only while a load is pending so OnDestroy can detach the callback; the callback clears
    /// it once it has run.
    /// </summary>
    private TALVORA.Ab.LoadProxy proxy=null;

    /// <summary>生成（OnEntry()なし）</summary>
    public static ResourceViewAnim Create(Model.ValueType type,Transform root,Transform effect_root,Transform trsStart_,Transform trsTarget_,int addValue_,Action<Model.ValueType, int> onStartCountUp_,Action animFinish = null){
      var retval = Sys.UI.Manager.Create<ResourceViewAnim>("Prefabs/Common/UI/player_resource_up",root);
      retval.addValue = addValue_;
      retval.onStartCountUp = onStartCountUp_;
      retval.effectRoot = effect_root;
      // Setup starts the coroutine at once, so addValue, the callback and effectRoot must be
      // assigned before this call.
      retval.Setup(type,trsStart_,trsTarget_,animFinish);
      return retval;
    }

    public static ResourceViewAnim CreatePopup(Model.ValueType valueType ,Transform root,int addValue_){
      var retval = Sys.UI.Manager.Create<ResourceViewAnim>("Prefabs/Common/UI/player_resource_up",root);
      retval.addValue = addValue_;
      retval.SetupPopup(valueType);
      return retval;
    }

    /// <summary>リソースエフェクト再生</summary>
    void Setup(Model.ValueType type, Transform trsStart, Transform trsTarget, Action animFinish){
      startTrs = trsStart;
      targetTrs = trsTarget;
      // Kept so OnDestroy can stop this exact coroutine; the count-up waits three seconds before
      // the popup leaves.
      coroutinePlayEffect = PlayEffect(type,0.0f,3.0f,animFinish);
      StartCoroutine(coroutinePlayEffect);
    }

    void SetupPopup(Model.ValueType valueType){
      EntryPopup(valueType);
    }

    void LoadAB(Effect eff){
      // Reuses a proxy already on the object and adds one only when none is present.
      proxy = GetComponent<TALVORA.Ab.LoadProxy>();
      if( proxy == null ){
        proxy = gameObject.AddComponent<TALVORA.Ab.LoadProxy>();
      }
      proxy.onLoaded = (UnityEngine.Object _obj,TALVORA.Ab.LoadProxy _proxy)=>{
        effect_go = Sys.UI.Manager.Create(_obj);
        // Passing false keeps the local position, rotation and scale instead of preserving the
        // world pose under the new parent.
        effect_go.transform.SetParent(effectRoot,false);
        // Gives every particle renderer in the effect sort order 1010.
        SetOrderInLayer(effect_go,1010);

        var ecv = effect_go.GetComponentInChildren<EffectCollectionView>();
        var particle = effect_go.GetComponentInChildren<ParticleSystem>();
        var evt = effect_go.GetComponentInChildren<EffectAttributes>();
        var target = targetTrs;
        // The effect starts at the world position of startTrs, or at the world origin when none
        // was given, and heads for targetTrs.
        if( startTrs != null ){
          ecv.transform.position = startTrs.TransformPoint(Vector3.zero);
        }else{
          ecv.transform.position = Vector3.zero;
        }
        ecv.Target.transform.position = target.transform.position;
        ecv.Target.transform.localRotation = Quaternion.identity;
        ecv.Target.transform.localScale = Vector3.one;
        var eff_emi = particle.emission;
        var rateOverTime = eff_emi.rateOverTime;
        // Only the upper bound of rate over time changes, so larger amounts emit more particles
        // within the asset's own curve.
        rateOverTime.constantMax = GetEffectAmount(addValue,eff.effectMinValue,eff.effectMaxValue);
        eff_emi.rateOverTime = rateOverTime;
        timeLength = evt.duration_;
        coinTimeLength = evt.hitDelay_;
        // Clamping keeps timeLength minus coinTimeLength from going negative in PlayEffect.
        coinTimeLength = Mathf.Min(coinTimeLength,timeLength);
        isLoadAB = true;

        // The load is done, so OnDestroy no longer needs to detach this callback.
        proxy = null;
      };
      TALVORA.Ab.ProxyManager.Load(eff.effectName,proxy);
    }

    bool LoadABFinish(){
      return isLoadAB;
    }

    /// <summary>エフェクトを再生</summary>
    IEnumerator PlayEffect(Model.ValueType type, float start_wait_time,float countup_wait_time, Action animFinish){
      // Drops any effect left from an earlier run before a new one is loaded.
      if( effect_go != null ){
        GameObject.Destroy(effect_go);
        effect_go = null;
      }

      // 開始ディレイ
      yield return new WaitForSeconds(start_wait_time);

      var eff = Array.Find(effects, T => T.type == type);
      if( eff == null ){
        eff = effects[0];
      }


      float timeLengthFromCoinTimeLength=0.0f;
      // エフェクト再生
       if (string.IsNullOrEmpty (eff.effectName) == false) {
        isLoadAB = false;
        LoadAB(eff);
        yield return new WaitUntil(LoadABFinish);
        if( effect_go != null ){
          // Time the effect still plays after the count-up starts; for example, a 2.0 s duration
          // with a 0.5 s hit delay leaves 1.5 s.
          timeLengthFromCoinTimeLength = timeLength-coinTimeLength;
          yield return new WaitForSeconds(coinTimeLength);
        }
      }
      //-------------------------------------------------------------
      // 開始時に通知したいタイミングで予め登録されていたアクションを実行
      //-------------------------------------------------------------
      if (onStartCountUp != null) {
        onStartCountUp (type, this.addValue);
      }
      //-------------------------------------------------------------

      // カウントアップ数値ポップアップ開始
      SetImage(type);
      // Positive amounts get a leading plus and negative ones a minus, so 120 shows as +120 and -5
      // as -5.
      txtNum.text = string.Format("{0}",addValue.ToString("+#;-#;"));
      animPopup.SetTrigger("entry");


      yield return new WaitForSeconds(countup_wait_time);

      animPopup.SetTrigger("out");
      // The out animation's event marks the popup finished; if the effect is still alive, this
      // DeleteThis does nothing and the final DeleteThis below completes the destroy.
      animPopupEvent.onEvent = (int d)=>{
        isAnimPopupFinish = true;
        DeleteThis();
      };
      // animFinish runs as the popup starts leaving, before the effect's remaining time has
      // passed.
      if (animFinish != null) {
        animFinish ();
      }

      // Waits only when an effect was actually loaded; otherwise nothing is left to play.
      if(isLoadAB){
        yield return new WaitForSeconds(timeLengthFromCoinTimeLength);
      }

      if( effect_go != null ){
        GameObject.Destroy(effect_go);
        effect_go = null;
      }

      // Destroys the object here only if the out-animation event has already fired; otherwise the
      // event handler does it.
      DeleteThis();
    }

    /// <summary>読み込んだエフェクトとポップアップの双方を破棄する</summary>
    void DeleteThis(bool force=false){
      // A plain call needs both a finished popup and no live effect; force skips both checks, as
      // OnDestroy does.
      bool isEffectFinish = ( effect_go == null );
      if( (isAnimPopupFinish&&isEffectFinish) || force ){
        if( effect_go != null ){
          GameObject.Destroy(effect_go);
          effect_go = null;
        }
        GameObject.Destroy(gameObject);
      }
    }
    //--------------------------------------------------------------

    /// <summary>エフェクトのオーダーレイヤー操作</summary>
    private void SetOrderInLayer(GameObject obj,int layer){
      var particles = obj.GetComponentsInChildren<ParticleSystem>();
      foreach(var p in particles ){
        var mr = p.GetComponent<Renderer>();
        mr.sortingOrder = layer;
      }
    }

    /// <summary>エフェクトの量を調整</summary>
    private float GetEffectAmount(int value,float effectMinValue,float effectMaxValue) {
      // Maps the amount linearly onto 0 to 300 across the span and floors the result at 30: with a
      // span of 100, an amount of 50 gives 150, an amount of 5 gives 15 and is raised to 30, and
      // 100 or more gives 300.
      var range = effectMaxValue - effectMinValue;
      if (range <= 0.0f) {
        return 30.0f;       // minもmaxも0が指定された場合、AB側のデフォルトに渡すと過剰にパーティクルが増えるので、最低限に抑える。
      }
      // Negative amounts clamp to 0 and so end at the floor of 30.
      var amount = Mathf.Clamp((float)value, 0.0f, range);
      var ratio = amount / range;
      ratio *= 300f;
      if(ratio<30.0f){
        ratio = 30.0f;
      }
      return ratio;
    }

    /// <summary>
    /// Maps five resource types to icon file names and asks the loader to put the image into rimg.
    /// </summary>
    private void SetImage(Model.ValueType type) {
      string filename=string.Empty;
      switch(type){
        case Model.ValueType.CP:         filename = "cp"; break;
        case Model.ValueType.MACCA:      filename = "gold"; break;
        case Model.ValueType.MAGNETITE:  filename = "magnetite"; break;
        case Model.ValueType.TICKET:     filename = "karma"; break;
        case Model.ValueType.FAME:       filename = "fame"; break;
      }
      var path = Common.Static.GetImageFilePath(Common.Static.Icon.Item,filename);
      Common.UI.ImageLoader.Request(rimg,path);
    }

    void EntryPopup(Model.ValueType valueType){
      SetImage(valueType);
      // Popup-only path: shows the icon and the amount at once, with no effect and no count-up
      // callback.
      txtNum.text = string.Format("{0}",addValue.ToString("+#;-#;"));
      animPopup.SetTrigger("entry");
    }

    /// <summary>
    /// Replaces the displayed amount rather than adding to it; only the text changes, so the icon
    /// stays as set on entry.
    /// </summary>
    public void AddPopup(int addValue_){
      addValue = addValue_;
      txtNum.text = string.Format("{0}",addValue.ToString("+#;-#;"));
    }

    public void OutPopup(){
      // The popup path loads no effect, so the event's DeleteThis destroys the object as soon as
      // the out animation reports.
      animPopup.SetTrigger("out");
      animPopupEvent.onEvent = (int d)=>{
        isAnimPopupFinish = true;
        DeleteThis();
      };
    }

    void OnDestroy(){
      // Detaching the callback keeps a load that finishes after destruction from touching this
      // object's fields.
      if( proxy != null ){
        proxy.onLoaded = null;
        proxy = null;
      }
      if( coroutinePlayEffect != null ){
        StopCoroutine(coroutinePlayEffect);
        coroutinePlayEffect = null;
      }
      // Forced so the loaded effect, which is parented under effectRoot, is destroyed together
      // with this object.
      DeleteThis(true);
    }
  }
}
