/*
 * Plays a timed transcendence reveal for one creature. OpenDirection clones a background prefab,
 * caches its nodes by child index, then starts two coroutines side by side: RunAni for visuals and
 * sound, and DirectionGage for a gauge that counts the gained experience up through transcendence
 * levels. Both lead to ResultGambleDirection. It is reached when RunAni finishes after about 6.5
 * s, or earlier when the Done button or Escape calls StartEndDirection. ResultGambleDirection
 * fades to black, restores the music, destroys the clone, may route to the creature popup at max
 * level, and closes.
 */
using UnityEngine;
using System.Collections;
using creatures;
using static creatures.Response;

namespace Creatures
{
    public class TranscendenceDirectionPopup : PopupBase
    {
        /// <summary>
        /// These values are passed to GetPart in OnInitialize to fetch the clone parent and the
        /// skip button.
        /// </summary>
        public enum ChildParts
        {
            Direction = 3,
            Done = 4,
        }

        /// <summary>
        /// Each OpenDirection clones _transcendenceBg under this parent. The clone is kept in
        /// _transcendencebg_01 and destroyed in ResultGambleDirection.
        /// </summary>
        private GameObject _directionParent = null;
        /// <summary>
        /// Skip button. It stays hidden until RunAni shows it after one second, and its visibility
        /// also gates the Escape key in Update.
        /// </summary>
        private UIButton _done = null;
        public GameObject _transcendenceBg = null;

        public AudioClip _trans_enter = null;
        public AudioClip _gacha_levelup = null;
        public AudioClip _gacha_result_01 = null;

        /// <summary>
        /// Background music source, muted at the start of RunAni and set back to 0.5 volume in
        /// ResultGambleDirection.
        /// </summary>
        private AudioSource _bgm_01 = null;
        private AudioSource _p_audio = null;
        private GameObject _transcendencebg_01 = null;
        private GameObject _upGrade = null;
        private GameObject _illust_01 = null;
		private GameObject _illust_02 = null;

		private GameObject _upgrade_gague = null;
		private GameObject _upgrade_gague_level = null;
		private GameObject _upgrade_gague_level_shadow = null;
		private GameObject _upgrade_gague_exp = null;

        private CreatureData _target = null;
        /// <summary>
        /// Experience to count into the gauge, already multiplied by the rate for the upgrade type.
        /// </summary>
        private float _gainExp = 0;
        private UpgradeType _upgradeType = UpgradeType.NORMAL_UPGRADE;

        public override void OnInitialize()
        {
            transform.GetComponent<BoxCollider>().enabled = true;

            _directionParent = GetPart<GameObject>(ChildParts.Direction);

            _done = GetPart<UIButton>(ChildParts.Done);
            // Clearing first means StartEndDirection is registered only once, even if
            // initialization runs again.
            _done.onClick.Clear();
            EventDelegate.Add(_done.onClick, StartEndDirection);
        }

		void Update()
		{
			// Escape skipping is off while the tutorial gamble direction is open, and whenever
			// Done is hidden. So it cannot fire before RunAni shows Done or after
			// ResultGambleDirection hides it.
			if(MonoSingleton<TutorialHandler>.instance.isOpenGambleDirection)
			{
				return;
			}
			
			if(!_done.gameObject.activeSelf)
			{
				return;
			}

			// Only on these platforms does Escape act as the skip, and it takes the same path as
			// clicking Done.
			if(Application.platform == RuntimePlatform.Android 
				|| Application.platform == RuntimePlatform.WindowsPlayer
					|| Application.platform == RuntimePlatform.WindowsEditor)
			{
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					StartEndDirection();
				}
			}
		}

        public void OpenDirection(CreatureData target, UpgradeType type, int gainExp)
        {
            base.OpenPopup(false);
            // The back key stays disabled for the whole show; ClosePopup enables it again.
            ContentsViewBase._backController.isNotBackKey = true;

            _target = target;

            _done.gameObject.SetActive(false);

			// Multiplier by type: GREAT 1.5, SUPER 2.0, and 1 for anything else. For example,
			// gainExp 80 with GREAT gives _gainExp 120.
			float gainRate = 1;

            if (type == UpgradeType.GREAT_UPGRADE)
            {
                gainRate = (float)1.5;
            }
            else if (type == UpgradeType.SUPER_UPGRADE)
            {
                gainRate = (float)2.0;
            }
            _gainExp = gainExp * gainRate;
            _upgradeType = type;

            // Canvus Parent
            _transcendencebg_01 = NGUITools.AddChild(_directionParent, _transcendenceBg);

            // Screen Fade
            Color colFrom = new Color(1.0F, 1.0F, 1.0F, 1.0F);
            Color colTo = new Color(1.0F, 1.0F, 1.0F, 0.0F);
            // Starts on opaque white and fades to clear over one second, revealing the freshly
            // cloned background.
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 1.0f);

            // Start Animation

            _bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
            _p_audio = transform.GetComponent<AudioSource>();
            // These lookups depend on the prefab's child order. Child 2 is the animated group, its
            // child 4 is the upgrade panel, and Creature_Obj holds two illustrations. The panel's
            // child 1 is the gauge, whose child 1 is the level label (shadow as its child 0) and
            // child 2 the exp label.
            Transform _trans = _transcendencebg_01.transform.GetChild(2).transform;
            _upGrade = _trans.GetChild(4).gameObject;
            _illust_01 = _trans.Find("Creature_Obj").gameObject.transform.GetChild(0).gameObject;
			_illust_02 = _trans.Find("Creature_Obj").gameObject.transform.GetChild(1).gameObject;

			Transform _upgragecontrol = _upGrade.transform;

			_upgrade_gague = _upgragecontrol.GetChild(1).gameObject;
			_upgrade_gague_level = _upgrade_gague.transform.GetChild(1).gameObject;
			_upgrade_gague_level_shadow = _upgrade_gague_level.transform.GetChild(0).gameObject;
			_upgrade_gague_exp = _upgrade_gague.transform.GetChild(2).gameObject;

			// Both coroutines are started by name so that StartEndDirection can stop them with the
			// same strings.
			StartCoroutine("RunAni");
			StartCoroutine("DirectionGage");
        }

		IEnumerator DirectionGage()
		{
			UISprite gage = _upgrade_gague.GetComponent<UISprite>();
			UILabel level = _upgrade_gague_level.GetComponent<UILabel>();
			UILabel levelShadow = _upgrade_gague_level_shadow.GetComponent<UILabel>();
			UILabel exp = _upgrade_gague_exp.GetComponent<UILabel>();
			
			// Reads the transcendence values (transLevel, curTransLevelExp and the trans exp
			// table), and the gauge first shows the stored state unchanged.
			int curLevel = _target.transLevel;
			int maxLevel = TableCreature.GetMaxTrancendCount ( _target.tableIndex );
			float curExp = _target.curTransLevelExp;
			float nextExp = TableCreature.GetTransExpFromTransExpTable(_target.tableIndex, _target.transLevel);

			int tableIndex = _target.tableIndex;

			gage.fillAmount = (float)curExp / nextExp;
			exp.text = string.Format("{0}/{1}", (int)curExp, (int)nextExp);
			level.text = curLevel.ToString();
			levelShadow.text = curLevel.ToString();
			
			yield return new WaitForSeconds(2.0f);
			
			// -1 marks nothing to add. A non-positive gain is set to zero so the tick computed
			// below cannot go negative.
			float curGatherExp = -1;
			
			if(_gainExp > 0)
			{
				curGatherExp = _gainExp;
			}
			else
			{
				_gainExp = 0;
			}
			
			while(true)
			{
				// At or above the max transcendence count, the gauge is pinned full with MAX and
				// the rest of the gain is dropped, which ends the loop.
				if(maxLevel <= curLevel)
				{
					curGatherExp = -1;
					gage.fillAmount = 1;
					exp.text = string.Format("MAX");
				}
				else
				{
					gage.fillAmount = (float)curExp / nextExp;
					exp.text = string.Format("{0}/{1}", (int)curExp, (int)nextExp);
				}

				// A leftover below 1 ends the loop, so any fractional remainder of the gain is not
				// added.
				if(curGatherExp < 1)
				{
					break;
				}

				// Adds half the total gain per second, truncated, with at least 1 per frame. For
				// example, _gainExp 150 with a 0.0167 s frame gives 1.25, so 1 per frame for about
				// 150 frames.
				int expTick = (int)(Time.deltaTime * (_gainExp * 0.5f));
				
				if(expTick < 1)
				{
					expTick = 1;
				}
				
				// The last tick is cut to the whole part of what is left, so the added total never
				// exceeds the gain.
				if((curGatherExp - expTick) < 0)
				{
					expTick = (int)curGatherExp;
				}
				
				curExp = curExp + expTick;
				curGatherExp = curGatherExp - expTick;
				
				// At most one level is gained per frame. Experience above the threshold carries
				// over, and the threshold for the new level is read from the table.
				if(curExp >= nextExp)
				{
					curExp = curExp - nextExp;
					
					++curLevel;
					level.text = curLevel.ToString();
					levelShadow.text = curLevel.ToString();
					nextExp = TableCreature.GetTransExpFromTransExpTable(tableIndex, curLevel); 
				}
				
				yield return 0;
			}
		}

        IEnumerator RunAni()
        {
            _bgm_01.volume = 0.0f;

            _transcendencebg_01.name = "transcendence_001";

            // Illust On
            _upGrade.SetActive(true);
            
            Util.ATLAS.ChangeAtlasWithSprite( 
                _illust_01.transform.GetComponent<UISprite>(), 
                TableCreature.GetIllustAtlasName(_target.tableIndex), 
                TableCreature.GetIllustName(_target.tableIndex)) ;

			Util.ATLAS.ChangeAtlasWithSprite( 
			         _illust_02.transform.GetComponent<UISprite>(), 
			         TableCreature.GetIllustAtlasName(_target.tableIndex), 
			         TableCreature.GetIllustName(_target.tableIndex)) ;

            Color colFrom = new Color(1.0F, 1.0F, 1.0F, 1.0F);
            Color colTo = new Color(1.0F, 1.0F, 1.0F, 0.0F);

            _transcendencebg_01.transform.GetChild(2).transform.GetComponent<Animator>().Play("ani_Transcendence_Bg_01");

            Util.SOUND.PlaySound(_p_audio, _trans_enter, true);

            yield return new WaitForSeconds(1);

            Util.SOUND.PlaySound(_p_audio, _gacha_levelup, true);


            // From here on, the Done button and Escape can skip to the result.
            _done.gameObject.SetActive(true);
            


            yield return new WaitForSeconds((float)2.4);

            // Pairs a fade to opaque white with a fade back to clear, then waits 0.5 s before the
            // result sound.
            MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.0f);
            MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.5f);

            yield return new WaitForSeconds((float)0.5);
            

            Util.SOUND.PlaySound(_p_audio, _gacha_result_01, true);

            yield return new WaitForSeconds((float)2.6);
            


            // After 1 + 2.4 + 0.5 + 2.6 = 6.5 s the result runs on its own. If Done was pressed
            // earlier, StopCoroutine has already ended this routine.
            StartCoroutine("ResultGambleDirection");
        }

        private void StartEndDirection()
        {
            // Stopping by the names used in OpenDirection halts both the timeline and the gauge
            // count before the result tears the clone down.
            StopCoroutine("RunAni");
			StopCoroutine("DirectionGage");

            StartCoroutine("ResultGambleDirection");
        }

        private IEnumerator ResultGambleDirection()
        {
			// Hiding Done also turns off the Escape path in Update, so no further skip can start
			// the result again.
			_done.gameObject.SetActive(false);
			
			// sound
			AudioSource bgm_01 = GameObject.Find("BGM").gameObject.transform.GetComponent<AudioSource>();
			
			// Screen Fade
			Color colFrom = new Color(0.0F/255.0F, 0.0F/255.0F, 0.0F/255.0F, 0.0F);
			Color colTo = new Color(0.0F/255.0F, 0.0F/255.0F, 0.0F/255.0F, 1.0F);
			
			// Fades to opaque black and back. The 0.5 s wait lets the first fade run before the
			// music is restored and the clone destroyed.
			MonoSingleton<Directors>.instance.ScreenColorTo(colFrom, colTo, 0.5f, 0.0f);
			MonoSingleton<Directors>.instance.ScreenColorTo(colTo, colFrom, 0.5f, 0.5f);
	
			yield return new WaitForSeconds((float)0.5);
			
			bgm_01.volume = 0.5f;
			
			Destroy(_transcendencebg_01);

            // Outside the tutorial direction, a creature whose level has reached GetMaxLevel is
            // sent to its popup before this one closes.
            if (!MonoSingleton<TutorialHandler>.instance.isOpenDirection && _target.level >= TableCreature.GetMaxLevel(_target.tableIndex))
            {
                IsMaxLevelToBackView();
            }
			
			yield return new WaitForSeconds((float)0.5);
			
			ClosePopup();
			
			System.GC.Collect();
		}

        public override void ClosePopup()
        {
			// Every close leaves the tutorial direction flag false and the back key enabled,
			// undoing what OpenDirection set.
			if(MonoSingleton<TutorialHandler>.instance.isOpenDirection)
			{
				MonoSingleton<TutorialHandler>.instance.isOpenDirection = false;
			}

            ContentsViewBase._backController.isNotBackKey = false;

            base.ClosePopup();
        }

        private void IsMaxLevelToBackView()
        {
            // Records the max level for the creature's table row, pops the top open view, reopens
            // the one beneath it, and shows CreaturePopup. openViewList must hold at least two
            // views.
            GSingleton<DirectionFlags>.instance.AddMaxLevel(_target.tableIndex);
            GSingleton<StorageUser>.instance.creatureMaxLevelData.SetChangeBookData(_target.tableIndex);

            ContentsViewBase.openViewList.RemoveAt(ContentsViewBase.openViewList.Count - 1);
            ContentsViewBase.openViewList[ContentsViewBase.openViewList.Count - 1].OpenView();

            CreaturePopup popup = (CreaturePopup)PopupBase.GetPopup(PopupUINo.CreaturePopup);
            popup.OpenPopup(_target);
        }
    }
}
