/*
 * Runs the skin-selection scene. On start it loads every prefab under Resources/Skin, works out
 * each skin's unlock state and text, sorts the skins by configured Index, and adds them to the
 * ScrollRoot carousel. ScrollRoot's enter/exit events then drive the highlight: spin, scale-up,
 * colour cycling and the OnSelectSkinEvent callback. Drag events from UIManager are passed to the
 * carousel. Static helpers keep a list of still-locked skins, so each skin can be reported once
 * when it becomes unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;


public class SkinSceneManager : PBase
{
    [Header("Binding Properties")]
    public ScrollRoot m_ScrollRoot;
    public ObstacleConfig m_Config;


    class SkinInfo
    {
        public GameObject Model;
        public int Index;
        public bool IsUnlock;
        public string UnlockTxt;
    }
    /// <summary>
    /// Kept sorted by Index, so a list position is also the carousel node index passed to the
    /// enter/exit handlers.
    /// </summary>
    private List<SkinInfo> m_SkinList;
    private int m_SelectIndex;

    public static SkinSceneManager Instance { get; private set; }

    [NonSerialized]
    public Action<bool, string> OnSelectSkinEvent;
    public string CurrentSkinUnlockTxt
    {
        get
        {
            return m_SkinList[m_SelectIndex].UnlockTxt;
        }
    }
    /// <summary>
    /// Gates the repeating banner check; HideBanner also hides any ad already showing.
    /// </summary>
    private bool b_ShowBanner = true;
    public void ShowBanner()
    {
        b_ShowBanner = true;
    }
    public void HideBanner()
    {
        b_ShowBanner = false;
        WJUtils.HideAds();
    }
    /// <summary>
    /// Hides the base method with new, so the gate applies to the direct call in SuperStart.
    /// </summary>
    protected new void OnBannerShow()
    {
        if (b_ShowBanner == false)
        {
            return;
        }
        base.OnBannerShow();
    }
    protected override void SuperAwake()
    {
        base.SuperAwake();
        Instance = this;
    }

    protected override void SuperStart()
    {
        base.SuperStart();
        OnBannerShow();

        m_SkinList = new List<SkinInfo>();

        UnityEngine.Object[] array = Resources.LoadAll("Skin");

        foreach (UnityEngine.Object o in array)
        {
            GameObject target = Instantiate(o) as GameObject;
            target.name = o.name;
            SetObjectColor(target, Color.white);
            SkinInfo info = new SkinInfo();
            info.Model = target;
            SkinConfigTemplate skin = SkinConfigTemplate.Tem(o.name);
            info.IsUnlock = GetSkinState(skin, out info.UnlockTxt);
            info.Index = skin.Index;
            m_SkinList.Add(info);
        }
        // Sorting before AddNode makes carousel node i the skin at list position i.
        m_SkinList.Sort((SkinInfo x, SkinInfo y) => { return x.Index - y.Index; });


        m_SkinList.ForEach(x =>
        {
            m_ScrollRoot.AddNode(x.Model);
        });

        m_ScrollRoot.onEnter += OnCharacterEnterSelectRegion;
        m_ScrollRoot.onExit += OnCharacterExitSelectRegion;

        UIManager.Instance.m_TouchPlayEvent.onBeginDrag += OnDragRootBegin;
        UIManager.Instance.m_TouchPlayEvent.onDrag += OnDragRoot;
        UIManager.Instance.m_TouchPlayEvent.onEndDrag += OnDragRootEnd;
        // Switches the music to bg1 only if nothing is playing or another clip is loaded, so a
        // running bg1 is not restarted.
        AudioSource music = GameObject.Find("_LBLibraryUnity_").GetComponent<AudioSource>();
        if (music.isPlaying == false || music.clip.name != "bg1")
        {
            music.clip = Resources.Load<AudioClip>("Audio/bg1");
            music.volume = 1;
            music.Play();
        }
        GameData.SetNewSkinHint(false);

    }

    /// <summary>
    /// Uses the stored skin's Index as both carousel index and list index, so Index values are
    /// expected to run 0..n-1. Index 0 raises OnSelectSkinEvent here, probably because the
    /// carousel's first onEnter has already fired for node 0.
    /// </summary>
    public void MoveToSelectSkin()
    {
        string skin = GameData.GetSkin();
        for (int i = 0; i < m_SkinList.Count; i++)
        {
            if (m_SkinList[i].Model.name == skin)
            {
                int index = m_SkinList[i].Index;
                m_ScrollRoot.MoveToIndex(index, false);
                if (index == 0 && OnSelectSkinEvent != null)
                {
                    OnSelectSkinEvent(m_SkinList[index].IsUnlock, m_SkinList[index].UnlockTxt);
                }
                break;
            }
        }
    }
    private static List<SkinConfigTemplate> List_UnlockSkin = new List<SkinConfigTemplate>();
    /// <summary>
    /// Stores every skin that is locked at call time. CheckNewSkinUnlock later compares against
    /// this list.
    /// </summary>
    public static void InitUnlockSkin()
    {
        List_UnlockSkin = new List<SkinConfigTemplate>();
        Dictionary<string, SkinConfigTemplate> dic = SkinConfigTemplate.Dic();
        string value = string.Empty;
        foreach (var item in dic)
        {
            if (!GetSkinState(item.Value, out value))
            {
                List_UnlockSkin.Add(item.Value);
            }
        }
    }
    public static SkinConfigTemplate CheckNewSkinUnlock()
    {
        string value = string.Empty;
        SkinConfigTemplate result = null;

        // i only advances when nothing is removed. The first skin found unlocked is removed and
        // returned, so each is reported once; null means no new unlock.
        for (int i = 0; i < List_UnlockSkin.Count;)
        {
            if (GetSkinState(List_UnlockSkin[i], out value))
            {
                result = List_UnlockSkin[i];
                List_UnlockSkin.RemoveAt(i);
                break;
            }
            else
            {
                i++;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns whether a skin is unlocked and writes its hint text as the localized requirement, a
    /// newline, then progress/target. Endless mode reads the skin's alternate unlock fields. Type 0
    /// is always unlocked; types 1, 2, 4, 9 and 10 compare a GameData counter with the target; any
    /// other type is locked with empty text.
    /// </summary>
    private static bool GetSkinState(SkinConfigTemplate skin, out string unlockTxt)
    {
        int type = skin.Unlocktype;
        int value = skin.UnlockValue;
        if (GameData.GameType == GameData.GameModeType.Endless)
        {
            type = skin.UnlocktypeEndless;
            value = skin.UnlockValueEndless;
        }
        switch (type)
        {
            case 0:
                unlockTxt = string.Empty;
                return true;

            case 1:
                if (value > 1)
                {
                    unlockTxt = string.Format(StringsTemplate.Tem("@1001").text, value);
                }
                else
                {
                    unlockTxt = StringsTemplate.Tem("@1017").text;
                }
                // Example: target 3 with 2 login days gives "…\n2/3" and returns false.
                unlockTxt += "\n" + GameData.GetLoginDays() + "/" + value;
                return GameData.GetLoginDays() >= value;

            case 2:
                // Counts finished levels as the current level minus one, floored at 0 for display
                // only.
                int current = GameData.GetLevelCurrent() - 1;
                if (current < 0)
                {
                    current = 0;
                }
                unlockTxt = string.Format(StringsTemplate.Tem("@1002").text, value);
                unlockTxt += "\n" + current + "/" + value;
                return GameData.GetLevelCurrent() - 1 >= value;

            case 4:
                unlockTxt = string.Format(StringsTemplate.Tem("@1025").text, value);
                unlockTxt += "\n" + GameData.GetObstacleClear() + "/" + value;
                return GameData.GetObstacleClear() >= value;

            case 9:
                unlockTxt = string.Format(StringsTemplate.Tem("@1024").text, value);
                unlockTxt += "\n" + GameData.GetScoreBest() + "/" + value;
                return GameData.GetScoreBest() >= value;

            case 10:
                unlockTxt = string.Format(StringsTemplate.Tem("@1023").text, value);
                unlockTxt += "\n" + GameData.GetPerfectNum() + "/" + value;
                return GameData.GetPerfectNum() >= value;

        }
        unlockTxt = string.Empty;
        return false;
    }

    public void SetSkin()
    {
        GameData.SetSkin(m_SkinList[m_SelectIndex].Model.name);
    }

    void OnDragRootBegin(PointerEventData eventData)
    {
        m_ScrollRoot.DragBegin();
    }
    void OnDragRoot(PointerEventData eventData)
    {
        // Projects the drag onto the (1,1) diagonal, so dragging right or up both scroll. A pure
        // (10,0) drag gives about 7.07.
        m_ScrollRoot.Move(Vector2.Dot(Vector2.one.normalized, eventData.delta));
    }
    void OnDragRootEnd(PointerEventData eventData)
    {
        m_ScrollRoot.Sprint(Vector2.Dot(Vector2.one.normalized, eventData.delta));
    }
    /// <summary>
    /// Runs until stopped. It starts from white and a random colour type 1–4, fades into the next
    /// type over 0.5 s, holds 5 s, and steps through types 1..4 in a loop. Materials named "Black"
    /// keep their colour.
    /// </summary>
    IEnumerator _BallLerpColor(int index)
    {
        MeshRenderer mr = m_SkinList[index].Model.GetComponentInChildren<MeshRenderer>();
        int colorIndex = UnityEngine.Random.Range(1, 5);

        float time = 0.5f;
        Color colorS = Color.white;

        while (true)
        {
            time = 0.5f;
            Color colorD = m_Config.GetColor((ObstacleConfig.ColorType)colorIndex);
            yield return new WaitWhile(() =>
            {
                // sharedMaterials are the material assets, so every renderer using them changes
                // colour too.
                foreach (Material m in mr.sharedMaterials)
                {
                    if (m.name != "Black")
                    {
                        // time counts down from 0.5, so the blend factor rises from 0 to 1. At
                        // time 0.25 it is halfway.
                        m.SetColor("_Color", Color.Lerp(colorS, colorD, 1 - time / 0.5f));
                    }
                }
                time -= Time.deltaTime;
                return time > 0;
            });
            colorS = colorD;
            colorIndex += 1;
            if (colorIndex > 4)
            {
                colorIndex = 1;
            }
            yield return new WaitForSeconds(5f);
        }
    }

    void OnCharacterEnterSelectRegion(int index)
    {
        m_SelectIndex = index;

        // Kills tweens left from an earlier highlight or exit before starting new ones; locked
        // skins get no spin.
        m_SkinList[index].Model.transform.DOKill();
        if (m_SkinList[index].IsUnlock)
        {
            m_SkinList[index].Model.transform.DORotate(new Vector3(0, -360, 0), 5f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        }

        m_SkinList[index].Model.transform.DOScale(m_ScrollRoot.SelectedScale, 0.15f).SetEase(Ease.Linear);
        StartCoroutine(_BallLerpColor(index));
        if (OnSelectSkinEvent != null)
        {
            OnSelectSkinEvent(m_SkinList[index].IsUnlock, m_SkinList[index].UnlockTxt);
        }

        Common.PlaySoundEffect("Common:slide");
    }

    void OnCharacterExitSelectRegion(int index)
    {
        m_SkinList[index].Model.transform.DOKill();
        m_SkinList[index].Model.transform.DOScale(1, 0.15f).SetEase(Ease.Linear);
        // Stops every coroutine on this behaviour, which includes the colour cycle started on
        // enter, then resets the model to white.
        StopAllCoroutines();
        SetObjectColor(m_SkinList[index].Model, Color.white);
    }

    Color GetRandomColor()
    {
        return m_Config.GetColor((ObstacleConfig.ColorType)UnityEngine.Random.Range(1, 5));
    }
    private void SetObjectColor(GameObject go, Color c)
    {
        MeshRenderer mr = go.GetComponentInChildren<MeshRenderer>();
        foreach (Material m in mr.sharedMaterials)
        {
            if (m.name != "Black")
            {
                m.SetColor("_Color", c);
            }
        }
    }

}
