/*
 * Plays the big-boss entrance: a stone falls onto the boss's tile, the camera fades and zooms onto
 * it, an element rune and a summon effect appear, the boss drops into place, and a name-and-rarity
 * panel shows briefly. AppearStart creates one instance from a prefab, hides the blue team's talk
 * boxes, attack arrows and HP gauges, and runs AppearAct, which chains AppearProcess and then
 * AppearFinished. A touch at any point sets _isSkip, stops the running steps and jumps to
 * AppearFinished. AppearFinished snaps or fades the view back, calls the direction handler's
 * completion callback, restores the team UI and destroys the instance.
 */
using UnityEngine;
using System.Collections;

public class BossRepresentation : MonoBehaviour
{
    /// <summary>
    /// Shake passed to ProduceShakeCamera when the stone starts to fall: the X and Y amounts and
    /// the duration.
    /// </summary>
    public float _fallShakeX = 5.0f;
    public float _fallShakeY = 5.0f;
    public float _fallShakeTime = 10.0f;

    /// <summary>
    /// Heights are offsets above the boss target position. The stone eases from +_fallStartHeight
    /// down to +_fallTargetHeight, and the boss later drops from +_fallTargetHeight to the target
    /// itself.
    /// </summary>
    public float _fallStartHeight = 100.0f;
    public float _fallTargetHeight = 20.0f;

    /// <summary>
    /// Ease type and duration for the stone fall in FallingStep.
    /// </summary>
    public NgMath.EaseType _fallingEaseType = NgMath.EaseType.easeOutBack;
    public float _fallingDuration = 1.0f;

    /// <summary>
    /// Used for the fade-in, the zoom onto the stone, the zoom back and the final fade-out.
    /// </summary>
    public float _fadeTime = 1.0f;
    /// <summary>
    /// Initialize overwrites this from the camera's default size, so the inspector value does not
    /// last.
    /// </summary>
    public float _zoomInViewPortSize = 240.0f;

    /// <summary>
    /// _effectDelayTime is the wait between the rune and the summon effect; _fallingBossTime is how
    /// long the boss drop is stepped.
    /// </summary>
    public float _effectDelayTime = 2.5f;
    public float _fallingBossTime = 0.3f;

    /// <summary>
    /// Vertical-only shake played when the boss lands.
    /// </summary>
    public float _appearShakeY = 10f;
    public float _appearShakeTime = 1f;

    [Tooltip("보스 정보 UI 유지 시간")]
    public float _bossInfoUITime = 2.0f;
    /// <summary>
    /// Added to the target position's y to place the info panel under the UI root.
    /// </summary>
    public float _bossInfoHeight = 100f;

    /// <summary>
    /// Cached in AppearProcess; AppearFinished calls the completion callback only when it was
    /// found.
    /// </summary>
    Creatures.DirectionHandler _dh;
    /// <summary>
    /// SpriteRenderer of the main camera's FadeBackground child; when it is null, FadeInOut does
    /// nothing.
    /// </summary>
    SpriteRenderer _fadeSprRenderer;
    /// <summary>
    /// World position from GetBigBossTilePos. The stone, rune, boss drop and info panel are all
    /// placed relative to it, and AppearFinished moves the boss exactly onto it.
    /// </summary>
    Vector3 _bossTargetPosition;
    float _originalViewPortSize;
    Creatures.CreatureActivatior _creAct;
    /// <summary>
    /// Objects spawned during the sequence; Initialize destroys any that remain and clears the
    /// references.
    /// </summary>
    Transform _stoneTrans;
    GameObject _runeObj;
    GameObject _summonEffObj;
    GameObject _bossInfoUIObj;

    /// <summary>
    /// Set by a touch in Update, after which AppearFinished snaps everything back instantly instead
    /// of fading; Initialize resets it.
    /// </summary>
    public static bool _isSkip = false;
    /// <summary>
    /// True from a successful AppearStart until AppearFinished restores the UI.
    /// </summary>
    public static bool _isAppearStart = false;

    /// <summary>
    /// The single running instance; AppearStart destroys an earlier one before making a new one.
    /// </summary>
    static BossRepresentation _instance = null;

    /// <summary>
    /// Stops the camera shake and destroys spawned effects. It clears _instance only if the
    /// reference still points at this object, so a newer instance made by AppearStart is not unset
    /// by the old one's delayed destruction.
    /// </summary>
    void OnDestroy()
    {
        StopMainCamShakeTween("shakeposition");
        Initialize();

        if (_instance == this)
        {
            _instance = null;
        }
    }

    void Initialize()
    {
        if (_stoneTrans != null)
        {
            Destroy(_stoneTrans.gameObject);
            _stoneTrans = null;
        }

        if(_runeObj != null)
        {
            Destroy(_runeObj);
            _runeObj = null;
        }

        if(_summonEffObj != null)
        {
            Destroy(_summonEffObj);
            _summonEffObj = null;
        }

        if(_bossInfoUIObj != null)
        {
            Destroy(_bossInfoUIObj);
            _bossInfoUIObj = null;
        }

        _isSkip = false;
        _creAct = null;

        // The zoom target keeps a 240:440 ratio to the default camera size: a default of 440 gives
        // 240, and 660 gives 360.
        _originalViewPortSize = Creatures.GameHandler.direction.mainCameraOrthoSize;
        _zoomInViewPortSize = 240f * _originalViewPortSize / 440f;
    }

    void Update()
    {
        // Any touch ends the entrance: coroutines stop wherever they are, and AppearFinished runs
        // with _isSkip set.
        if (Input.touchCount > 0)
        {
            _isSkip = true;
            StopAllCoroutines();

            StartCoroutine(AppearFinished());
        }
    }

    /// <summary>
    /// After the shake stops, the camera's local position is reset to zero so it sits on its
    /// parent, which is what ZoomInOut moves.
    /// </summary>
    void StopMainCamShakeTween(string type)
    {
        if(Camera.main != null)
        {
            iTween.Stop(Camera.main.gameObject, type);
            Camera.main.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Entry point. If the prefab or its component is missing, it logs an error and returns before
    /// _isAppearStart is set or the team UI is touched.
    /// </summary>
    public static void AppearStart(Creatures.CreatureActivatior ca, int tileId)
    {
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }

        GameObject obj = Creatures.ResourceLoader.CreatePrefab("SystemPrefab/BossRepresentation");
        if (obj == null)
        {
            Debug.LogError(" Err> AppearStart () - Failed... Instantiate");
            return;
        }

        _instance = obj.GetComponent<BossRepresentation>();
        if(_instance == null)
        {
            Debug.LogError(" Err> AppearStart () - Failed... GetComponent");
            return;
        }

        _isAppearStart = true;

        // Talk boxes are closed here but not reopened by AppearFinished; the arrows and HP gauges
        // are turned back on there.
        for (int i = 0; i < Creatures.GameHandler.data.blueTeamCreatures.Count; i++)
        {
            Creatures.GameHandler.data.blueTeamCreatures[i].CloseAllTalkBox();
            Creatures.GameHandler.data.blueTeamCreatures[i].GetAttackArrow().SetActiveAttackArrow(false);
            Creatures.GameHandler.data.blueTeamCreatures[i].SetActiveHPGauge(false);
        }

		Creatures.GameHandler.dungeonUI.EnableChatButton(false);

        // Initialize must run before AppearAct so the spawned-object references are clear and the
        // zoom size is computed from the current camera size.
        _instance.Initialize();
        _instance.StartCoroutine(_instance.AppearAct(ca, tileId));
    }

    /// <summary>
    /// Eases the main camera's parent and the UI camera together to the same local position and
    /// orthographic size with easeOutQuart, so world and UI stay aligned. With a duration of zero
    /// or less, or with no easing function, it sets the end values at once without yielding.
    /// </summary>
    IEnumerator ZoomInOut(Vector3 targetPos, float targetViewportSize, float duration)
    {
        Camera mainCam = Camera.main;
        Transform mainCamTrans = mainCam.transform.parent;

        Vector3 camPos = mainCamTrans.localPosition;

        Camera uiCam = GameObject.Find("/UI Root/UICamera").GetComponent<Camera>();
        Transform uiCamTrans = uiCam.transform;

        float viewportSize = 1f;
        float startViewportSize = mainCam.orthographicSize;

        float startX = camPos.x;
        float startY = camPos.y;

        NgMath.EasingFunction easeFunc = NgMath.GetEasingFunction(NgMath.EaseType.easeOutQuart);
        if(easeFunc == null)
        {
            mainCamTrans.localPosition = targetPos;
            mainCam.orthographicSize = targetViewportSize;

            uiCamTrans.localPosition = targetPos;
            uiCam.orthographicSize = targetViewportSize;
            
            Debug.LogError(" Err> ZoomInOut () - invalid ease type");
            yield break;
        }
        
        if (duration > 0f)
        {
            float recipDuration = 1f / duration;
            float timeStamp = 0f;
            while (timeStamp < duration)
            {
                // Time is added before evaluating, so the last step can pass 1: a 1 s duration
                // with 0.3 s frames evaluates 0.3, 0.6, 0.9 and 1.2. The assignments after the
                // loop then set the exact end values.
                timeStamp += Time.deltaTime;

                // easing func 연산 카메라 위치
                float easeValue = timeStamp * recipDuration;
                camPos.x = easeFunc(startX, targetPos.x, easeValue);
                camPos.y = easeFunc(startY, targetPos.y, easeValue);
                mainCamTrans.localPosition = camPos;
                uiCamTrans.localPosition = camPos;

                viewportSize = easeFunc(startViewportSize, targetViewportSize, easeValue);
                mainCam.orthographicSize = viewportSize;
                uiCam.orthographicSize = viewportSize;

                yield return null;
            }
        }

        mainCamTrans.localPosition = targetPos;
        mainCam.orthographicSize = targetViewportSize;

        uiCamTrans.localPosition = targetPos;
        uiCam.orthographicSize = targetViewportSize;
    }

    /// <summary>
    /// Eases the fade background's alpha from its current value to targetAlpha with easeOutQuart. A
    /// duration of zero or less sets it at once without yielding, which the skip path in
    /// AppearFinished relies on.
    /// </summary>
    IEnumerator FadeInOut(float targetAlpha, float duration)
    {
        if (_fadeSprRenderer == null)
        {
            yield break;
        }

        Color col = _fadeSprRenderer.color;
        float startAlpha = col.a;

        NgMath.EasingFunction easeFunc = NgMath.GetEasingFunction(NgMath.EaseType.easeOutQuart);
        
        if(easeFunc == null)
        {
            Debug.LogError(" Err> FadeInOut () - invalid ease type");
            yield break;
        }

        if (duration > 0f)
        {
            float recipDuration = 1f / duration;
            float timeStamp = 0f;
            while (timeStamp < duration)
            {
                timeStamp += Time.deltaTime;

                col.a = easeFunc(startAlpha, targetAlpha, timeStamp * recipDuration);
                _fadeSprRenderer.color = col;

                yield return null;
            }
        }

        col.a = targetAlpha;
        _fadeSprRenderer.color = col;
    }

    /// <summary>
    /// Waits for the whole of AppearProcess, however it ends, then starts AppearFinished.
    /// </summary>
    IEnumerator AppearAct(Creatures.CreatureActivatior ca, int tileId)
    {
        yield return StartCoroutine(AppearProcess(ca, tileId));

        StartCoroutine(AppearFinished());
    }

    IEnumerator AppearProcess(Creatures.CreatureActivatior ca, int tileId)
    {
        if (ca == null)
        {
            Debug.LogError(" Err> AppearStart () - Failed... CreatureActivation is null");
            Destroy(_instance.gameObject);
            yield break;
        }

        // SetTileIndex and the first four entries of tileIndexArray mark the boss's tiles as
        // BigBoss, owned by this creature, before anything is shown.
        _creAct = ca;
        _creAct.SetTileIndex(tileId);

        // tileIndexArray
        for (int i = 0; i < 4; i++)
        {
            Creatures.GameHandler.data.SetTileInfo(_creAct.GetCreatureGameData().tileIndexArray[i], Creatures.TileAttr.BigBoss, _creAct);
        }

        _dh = Creatures.GameHandler.direction;
        if (_dh == null)
        {
            Debug.LogError(" Err> AppearProcess () - Not Find DirectionHandler");
            yield break;
        }

        Transform fadeTrans = Camera.main.transform.FindChild("FadeBackground");
        if(fadeTrans == null)
        {
            Debug.LogError(" Err> AppearProcess () - Not Find FadeBackGround");
            _fadeSprRenderer = null;
        }
        else
        {
            _fadeSprRenderer = fadeTrans.GetComponent<SpriteRenderer>();
        }

        // Multiplies the current scale by the configured big-boss scale, so the result depends on
        // the scale the creature already had.
        Vector3 bossScale = _creAct.transform.localScale;
        bossScale.x *= _dh.creatureValue._bigBossScale.x;
        bossScale.y *= _dh.creatureValue._bigBossScale.y;
        _creAct.transform.localScale = bossScale;

        // The Boss sorting layer puts the creature alongside the stone and rune, which also use
        // Boss; AppearFinished restores its normal layer through UpdateSortingLayer.
        _creAct.ForceSetSortingLayer("Boss");
        _creAct.UpdateChildParticleScale();

        yield return StartCoroutine(FallingStep(tileId));

        if (_stoneTrans == null)
        {
            yield break;
        }

        // The fade is not awaited. It runs beside the zoom, and both last _fadeTime, so they end
        // together.
        StartCoroutine(FadeInOut(1f, _fadeTime));
        // _stoneTrans is set in FallingStep only after the stone loads. If loading fails, the
        // sequence ends above and goes straight to AppearFinished.
        yield return StartCoroutine(ZoomInOut(_stoneTrans.position, _zoomInViewPortSize, _fadeTime));

        yield return StartCoroutine(RuneStep());

        yield return StartCoroutine(BossFallingStep());

        // The zoom back to the origin at the default size is not awaited, so AppearFinished begins
        // while it is still running.
        StartCoroutine(ZoomInOut(Vector3.zero, Creatures.GameHandler.direction.mainCameraOrthoSize, _fadeTime));
    }

    IEnumerator AppearFinished()
    {
        if (_creAct != null)
        {
            // Placing the boss exactly on its target also completes a drop that BossFallingStep
            // left at its last eased value or that a skip cut off.
            _creAct.transform.position = _bossTargetPosition;

            if(_isSkip)
            {
                _creAct.UpdateSortingLayer();

                // Zero durations apply the end values at once, because these coroutines do not
                // yield in that case.
                StartCoroutine(FadeInOut(0f, 0f));
                StartCoroutine(ZoomInOut(Vector3.zero, _originalViewPortSize, 0f));
            }
            else
            {
                yield return StartCoroutine(FadeInOut(0f, _fadeTime));

                _creAct.UpdateSortingLayer();
            }
        }

        // If the direction handler has no completion callback, an error is logged and the method
        // stops here, before the team UI is restored or the object destroyed.
        if (_dh != null)
        {
            if (_dh._onCompleteBigBossApeear == null)
            {
                Debug.LogError(" Err> AppearFinished () - _onCompleteBigBossApeear is null");
                yield break;
            }

            _dh._onCompleteBigBossApeear();
        }

        Creatures.GameHandler.direction.ResetCameraOrthoSize();

        for (int i = 0; i < Creatures.GameHandler.data.blueTeamCreatures.Count; i++)
        {
            Creatures.GameHandler.data.blueTeamCreatures[i].GetAttackArrow().SetActiveAttackArrow(true);
            Creatures.GameHandler.data.blueTeamCreatures[i].SetActiveHPGauge(true);
        }

        Creatures.GameHandler.dungeonUI.EnableChatButton(true);
        _isAppearStart = false;

        // _instance is this object here; OnDestroy then clears the static reference.
        Destroy(_instance.gameObject);

        if (Creatures.MonoSingleton<Creatures.TutorialHandler>.instance.isRunTutorial)
            Creatures.MonoSingleton<Creatures.TutorialHandler>.instance.isBigBossAppearComplete = true;
    }

    // 땅에 운석이펙트와 함께 떨어짐
    IEnumerator FallingStep(int tileId)
    {
        // Shakes the camera, then spawns the stone for this creature's table entry and eases it
        // from target.y + _fallStartHeight to target.y + _fallTargetHeight. With the defaults and
        // a target y of 0, that is 100 down to 20, and easeOutBack may dip past 20 before
        // settling.
        _dh.ProduceShakeCamera(Creatures.CameraShakeType.Managed, _fallShakeX, _fallShakeY, _fallShakeTime);
        
        _bossTargetPosition = Creatures.GameHandler.data.GetBigBossTilePos(tileId);

        // Load Stone Effect
        string imgName = Creatures.TableCreature.GetAppearImgName(_creAct.GetCreatureGameData().tableIndex);
        GameObject stone = Creatures.ResourceLoader.CreatePrefab("DungeonCommon/", imgName+".prefab");
        if(stone == null)
        {
            Debug.LogError(" Err> FallingStep () - Failed... Load stone prefab");
            yield break;
        }

        // sorting
        Creatures.ChildSortingLayer csl = stone.AddComponent<Creatures.ChildSortingLayer>();
        csl.UpdateSortingLayer("Boss");

        NgMath.EasingFunction easeFunc = NgMath.GetEasingFunction(_fallingEaseType);
        if(easeFunc == null)
        {
            Debug.LogError(" Err> FallingStep () - invalid ease type");
            yield break;
        }

        float recipDuration = 1f / _fallingDuration;
        float timeStamp = 0f;
        float x = _bossTargetPosition.x;
        float sY = _bossTargetPosition.y + _fallStartHeight;
        float eY = _bossTargetPosition.y + _fallTargetHeight;

        Vector3 pos = new Vector3(x, sY, 0f);
        _stoneTrans = stone.transform;
        // If _fallingDuration is 0, the loop is skipped and the stone is placed at eY directly.
        while (timeStamp < _fallingDuration)
        {
            timeStamp += Time.deltaTime;

            pos.y = easeFunc(sY, eY, timeStamp * recipDuration);
            _stoneTrans.position = pos;

            yield return null;
        }

        pos.y = eY;
        _stoneTrans.position = pos;
    }

    // 자리잡히고 룬 출력
    IEnumerator RuneStep()
    {
        // Load Rune Effect
        Creatures.ElementalType eleType = Creatures.TableCreature.GetElemental(_creAct.GetCreatureGameData().tableIndex);
        // The rune prefab follows the creature's element; any element not listed here leaves the
        // name empty.
        string runePrefabName = string.Empty;
        switch (eleType)
        {
            case Creatures.ElementalType.Fire:
                runePrefabName = "EffectCombat/eff_boss_fire_01.prefab";
                break;

            case Creatures.ElementalType.Water:
                runePrefabName = "EffectCombat/eff_boss_water_01.prefab";
                break;

            case Creatures.ElementalType.Forest:
                runePrefabName = "EffectCombat/eff_boss_forest_01.prefab";
                break;

            case Creatures.ElementalType.Light:
                runePrefabName = "EffectCombat/eff_boss_light_01.prefab";
                break;

            case Creatures.ElementalType.Dark:
                runePrefabName = "EffectCombat/eff_boss_dark_01.prefab";
                break;
        }

        _runeObj = Creatures.ResourceLoader.CreatePrefab(runePrefabName);
        if(_runeObj == null)
        {
            Debug.LogError(" Err> RuneStep () - Load Failed... rune prefab");
            yield break;
        }

        // 위치 출력
        _runeObj.transform.position = _bossTargetPosition;

        // A rune without a ChildSortingLayer is still shown, just not moved to the Boss layer.
        Creatures.ChildSortingLayer csl = _runeObj.GetComponentInChildren<Creatures.ChildSortingLayer>();
        if(csl == null)
        {
            Debug.LogError(" Err> RuneStep () - Failed GetComponentInChildren<ChildSortingLayer>");
        }
        else
        {
            csl.UpdateSortingLayer("Boss");
        }

        // The summon effect appears _effectDelayTime after the rune, at the stone's position and
        // at twice its size, and it stays until Initialize removes it.
        yield return new WaitForSeconds(_effectDelayTime);

        _summonEffObj = Creatures.ResourceLoader.CreatePrefab("EffectCombat/", "eff_ui_getcreature_01.prefab", _stoneTrans.position);

        // 크기 조정
        _summonEffObj.transform.localScale = new Vector3(2f, 2f, 1f);
    }

    // 보스 착지
    IEnumerator BossFallingStep()
    {
        // Drops the boss from target.y + _fallTargetHeight to target.y with easeInQuart.
        Transform caTrans = _creAct.transform;

        NgMath.EasingFunction easeFunc = NgMath.GetEasingFunction(NgMath.EaseType.easeInQuart);
        if(easeFunc == null)
        {
            Debug.LogError(" Err> BossFallingStep () - invalid ease type");
            yield break;
        }

        float recipDuration = 1f / _fallingBossTime;
        float timeStamp = 0f;
        float sY = _bossTargetPosition.y + _fallTargetHeight;
        float eY = _bossTargetPosition.y;

        Vector3 pos = new Vector3(_bossTargetPosition.x, sY, 0f);
        while (timeStamp < _fallingBossTime)
        {
            // Time advances by Time.fixedDeltaTime per frame, so the drop takes a set number of
            // frames: with 0.3 s and a 0.02 s fixed step, it lasts about 15 frames whatever the
            // frame time.
            timeStamp += Time.fixedDeltaTime;

            pos.y = easeFunc(sY, eY, timeStamp * recipDuration);
            caTrans.localPosition = pos;

            yield return null;
        }

        _dh.ProduceShakeCamera(Creatures.CameraShakeType.Managed, 0, _appearShakeY, _appearShakeTime);

        Creatures.TableCreatureData tcd = Creatures.TableCreature.GetData(_creAct.GetCreatureGameData().tableIndex);
        if (tcd == null)
        {
            Debug.LogError(" Err> BossFallingStep () - Not Find Boss Data : " + _creAct.GetCreatureGameData().tableIndex);
            yield break;
        }

        GameObject uiRootObj = GameObject.Find("/UI Root");
        if(uiRootObj == null)
        {
            Debug.LogError(" Err> BossFallingStep () - Not Find UIRoot Object");
            yield break;
        }

        _bossInfoUIObj = Creatures.ResourceLoader.CreatePrefab("DungeonCommon/ui_boss_action_01.prefab");
        if(_bossInfoUIObj == null)
        {
            Debug.LogError(" Err> BossFallingStep () - Instantiate Failed... Info UI ");
            yield break;
        }

        // The panel's local position under the UI root is the target plus _bossInfoHeight, and its
        // scale and rotation are reset after parenting.
        Vector3 uiPos = _bossTargetPosition;
        uiPos.y += _bossInfoHeight;

        _bossInfoUIObj.transform.parent = uiRootObj.transform;
        _bossInfoUIObj.transform.localPosition = uiPos;
        _bossInfoUIObj.transform.localScale = Vector3.one;
        _bossInfoUIObj.transform.localRotation = Quaternion.identity;

        Transform nameTrans = _bossInfoUIObj.transform.Find("txt_boss_name");
        if(nameTrans == null)
        {
            Debug.LogError(" Err> Not Find name object by boss ui");
        }
        else
        {
            UILabel nameLabel = nameTrans.GetComponent<UILabel>();
            if(nameLabel == null)
            {
                Debug.LogError(" Err> Failed... GetComponent<UILabel");
            }
            else
            {
                nameLabel.text = tcd.name;
            }
        }

        Transform rarityTrans = _bossInfoUIObj.transform.Find("RarityStarList");
        if(rarityTrans == null)
        {
            Debug.LogError(" Err> Not Find rarity object by boss ui");
        }
        else
        {
            // Only the star child that matches the rarity is active. A rarity of 3 shows child 2
            // and hides the rest; a rarity of 0, or one above the child count, shows none.
            int rarity = tcd.rarity - 1;

            int childCount = rarityTrans.childCount;
            for(int i=0; i<childCount; i++)
            {
                rarityTrans.GetChild(i).gameObject.SetActive(i == rarity);

                if (i == rarity)
                {
                    Util.GameContents.GetOneStarImgName(tcd.gradeType, rarityTrans.GetChild(i));
                }
            }
        }

        // The panel is destroyed after _bossInfoUITime; if a skip comes first, Initialize removes
        // it when the instance is destroyed.
        yield return new WaitForSeconds(_bossInfoUITime);

        Destroy(_bossInfoUIObj);
    }
}
