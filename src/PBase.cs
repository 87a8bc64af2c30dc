/*
 * Base behaviour for scenes. It sends Unity's Awake, Start and OnDestroy to virtual hooks, repeats
 * a banner-ad check, and polls until LoadingScene stops loading, then calls OnFinishLoading once.
 * It can create a full-screen NGUI panel that blocks input while loading or on request. Escape
 * opens the exit dialog when no loading is running.
 */
using UnityEngine;
using DG.Tweening;

public class PBase : MonoBehaviour {
    protected UIPanel mEventMask = null;
    protected Common.AdsPosition mAdPos = Common.AdsPosition.Bottom;

    /// <summary>
    /// Subclasses override the Super* hooks instead of declaring Unity messages themselves;
    /// otherwise these would be hidden.
    /// </summary>
    void Awake() { SuperAwake(); }
    void Start() { SuperStart(); }
    void OnDestroy() { SuperDestroy(); }

    protected virtual void SuperAwake() {}
    protected virtual void SuperStart() {
        // Both loops are started by method name. The banner check runs at once and then every 2 s;
        // the loading check runs every 0.1 s until it cancels itself.
        InvokeRepeating("OnBannerShow", 0, 2);
        InvokeRepeating("OnIsLoadingCheck", 0.1f, 0.1f);
    }
    protected virtual void OnFinishLoading() {}
    protected virtual void SuperDestroy() {
        // Kills every DOTween tween, not only the ones on this object.
        DOTween.KillAll(false);
        WJSound2D.StopAllEffect();
    }
    
    /// <summary>
    /// Any earlier mask is destroyed first, so only one exists. Depth 999 and a 9999-unit collider
    /// let it catch touches over the whole UI.
    /// </summary>
    protected void AutoInitEventMask() {
        if (null != mEventMask) {
            Destroy(mEventMask.gameObject);
        }
        mEventMask = NGUITools.AddChild<UIPanel>(GameObject.Find("UI Root"));
        mEventMask.name = "Event Mask";
        mEventMask.depth = 999;
        mEventMask.gameObject.SetActive(true);
        UIWidget widget = NGUITools.AddChild<UIWidget>(mEventMask.gameObject);
        widget.gameObject.AddComponent<BoxCollider>().size = new Vector3(9999, 9999);
    }
    protected virtual void LateUpdate() {
        if (Input.GetKeyUp(KeyCode.Escape) && LoadingScene.IsLoading != true) {
            WJUtils.CallAction_Void((int)WJUtils.EWJSDKAction.eWJShowExit, string.Empty);
        }
    }
    protected void OnBannerShow() {
        if (!WJUtils.IsAdsVisible()) {
            ShowAds();
        }
    }
    protected void OnIsLoadingCheck() {
        // Runs only once: it hides the mask, stops its own repeat, then calls the subclass hook.
        if (LoadingScene.IsLoading == false) {
            if (mEventMask) {
                mEventMask.gameObject.SetActive(false);
            }
            CancelInvoke("OnIsLoadingCheck");
            OnFinishLoading();
        }
    }
    /// <summary>
    /// Needs AutoInitEventMask to have run first, because it dereferences mEventMask without a
    /// check.
    /// </summary>
    protected void SetSceneTouchEnable(bool enable) {
        mEventMask.gameObject.SetActive(!enable);
    }
    protected void ShowAds() {
        Common.ShowAds(mAdPos);
    }
    protected void HideAds() {
        WJUtils.HideAds();
    }
    protected void OpenTheMultiTouch() {
        UICamera[] cameras = FindObjectsOfType<UICamera>();
        for (int i = 0; i < cameras.Length; ++i) {
            cameras[i].allowMultiTouch = true;
        }
    }
    protected void CloseTheMultiTouch() {
        UICamera[] cameras = FindObjectsOfType<UICamera>();
        for (int i = 0; i < cameras.Length; ++i) {
            cameras[i].allowMultiTouch = false;
        }
    }
}
