/*
 * Draws the list icon of a creature: portrait art, a level or transcendence label, rarity stars,
 * the reinforce count, and lock, new, max-level and disabled overlays. Awake runs InitSlot, which
 * caches each part from the _parts table by its Parts key; some parts are looked up only when
 * present. ResetSlot then returns them to the empty look. OnSetPortrait fills the parts from
 * CreatureData and creature-table lookups and ends by requesting the Normal state, while
 * OnChangeState applies the overlays of each PortraitState. SetPortraitFromTableIndex builds a
 * CreatureData for display when only a table index is known.
 */
using static Util;
using UnityEngine;

namespace Creatures
{
	public sealed class IconPortrait : PortraitBase
	{
		/// <summary>
		/// Keys start at 2 and rise by one, so TranscendenceLevel is 14 and DisabledSprite is 15.
		/// They must match the integer keys in _parts.
		/// </summary>
		public enum Parts
		{
			Level = 2,
			RarityStar,
			StateLabelImage,
			SelectedEffect,
			Reinforce,
			NewCreature,
			MaxLevelCreature,
			LockIcon,
			EmptyLabel,
			MaxRarity,
			StateLabel,
			DeckLabel,
			TranscendenceLevel,
			DisabledSprite,
		}

		public bool isMaxLevelIcon
		{
			get { return _isMaxLevelIcon; }
			set { _isMaxLevelIcon = value; }
		}
		public UILabel deckLabel
		{
			get { return _deckLabel; }
		}

		public UILabel level
		{
			get { return _level; }
			set { _level = value; }
		}

		/// <summary>
		/// Initialising in Awake means the cached parts exist before any SetPortrait call made
		/// after the object is awake.
		/// </summary>
		private void Awake() { InitSlot(); }

		private bool _isMaxLevelIcon;
		private UILabel _level;
		private UILabel _transcendenceLevel;
		private UISprite _rarity;
		private UISprite _stateLabelImage;
		private UILabel _reinforce;
		private GameObject _newEffect;
		private GameObject _maxLevelIcon;
		private GameObject _lockIcon;
		private GameObject _empty;
		private UISprite _maxRarity;
		private UISprite _disabledSprite;

		private UILabel _stateLabel; // requesting or caution 등의 글자가 표시됨.
		private UILabel _deckLabel;

		public override void InitSlot()
		{
			// Guards against a second initialisation, which would run ResetSlot and the atlas
			// swaps again.
			if( _isInitialize == true )
				return;

			base.InitSlot();

			_level = _parts[(int)Parts.Level].GetComponent<UILabel>();

			// TranscendenceLevel, EmptyLabel, MaxRarity, StateLabel and DeckLabel are fetched only
			// if the slot has them; the other parts are read without a check.
			if (_parts.ContainsKey((int)Parts.TranscendenceLevel))
				_transcendenceLevel = _parts[(int)Parts.TranscendenceLevel].GetComponent<UILabel>();

			_rarity = _parts[(int)Parts.RarityStar].GetComponent<UISprite>();
			_stateLabelImage = _parts[(int)Parts.StateLabelImage].GetComponent<UISprite>();
			_reinforce = _parts[(int)Parts.Reinforce].GetComponent<UILabel>();
			_newEffect = _parts[(int)Parts.NewCreature];
			_maxLevelIcon = _parts[(int)Parts.MaxLevelCreature];
			_lockIcon = _parts[(int)Parts.LockIcon];

			if (_parts.ContainsKey((int)Parts.EmptyLabel))
				_empty = _parts[(int)Parts.EmptyLabel];

			if (_parts.ContainsKey((int)Parts.MaxRarity))
				_maxRarity = _parts[(int)Parts.MaxRarity].GetComponent<UISprite>();

			if (_parts.ContainsKey((int)Parts.StateLabel))
				_stateLabel = _parts[(int)Parts.StateLabel].GetComponent<UILabel>();

			if (_parts.ContainsKey((int)Parts.DeckLabel))
				_deckLabel = _parts[(int)Parts.DeckLabel].GetComponent<UILabel>();

			_disabledSprite = _parts[(int)Parts.DisabledSprite].GetComponent<UISprite>();

			ResetSlot();

			// These run after ResetSlot and pass the state image, the selected effect and, if it
			// has a UISprite, the new-creature effect to the PvP atlas helper.
			Util.ATLAS.ChangeImageTextPvPAtlas(_stateLabelImage, "Laubched_ImageText_PVP", "img_contents_portrait_request");
			Util.ATLAS.ChangeImageTextPvPAtlas(_selectedEffect, "Laubched_ImageText_PVP", "img_contents_portrait_selected");

			UISprite sprite = _newEffect.GetComponent<UISprite>();
			if (sprite != null)
				Util.ATLAS.ChangeImageTextPvPAtlas(sprite, "Laubched_ImageText_PVP", "img_contents_portrait_new");
		}

		protected override void OnResetSlot()
		{
			// Clears the selection first; then every label is emptied and every overlay hidden,
			// with the slot pointed at the empty portrait sprite.
			SelectSlot(false);

			_level.text = string.Empty;

			if( null != _transcendenceLevel)
			{
				_transcendenceLevel.text = string.Empty;
				_transcendenceLevel.gameObject.SetActive(false);
			}

			Util.ATLAS.ChangeAtlasWithSprite( _slotSprite, "PortraitAtlas_01", "img_contents_portrait_empty" );

			if( null != _empty )
				_empty.gameObject.SetActive( true );
			if( null != _maxRarity )
			{
				// The max-rarity sprite is reset to the 01 image and hidden until OnSetPortrait
				// shows it with the real value.
				Util.ATLAS.ChangeAtlasWithSprite(_maxRarity,"PortraitAtlas_01","img_contents_portrait_maxraritystar_01"); 
				_maxRarity.gameObject.SetActive( false );
			}

			Util.ATLAS.ChangeAtlasWithSprite(_rarity, "PortraitAtlas_01", "img_portrait_gradenormal_01");
			_reinforce.text = string.Empty;

			_stateLabelImage.gameObject.SetActive( false );
			_selectedEffect.gameObject.SetActive( false );
			_rarity.gameObject.SetActive( false );
			_reinforce.gameObject.SetActive( false );
			_newEffect.SetActive( false );
			_maxLevelIcon.gameObject.SetActive( false );
			_lockIcon.SetActive( false );
			_disabledSprite.gameObject.SetActive( false );
			_deckLabel.text = string.Empty;

			_stateLabel.text = string.Empty; // requesting or caution 등의 글자가 표시됨.
		}

		/// <summary>
		/// Looks the creature up by its number in the user's storage; for an unknown number the
		/// portrait is left as it was.
		/// </summary>
		public void SetPortraitFromCreatureID( int creatureId )
		{
			CreatureData data = GSingleton<StorageUser>.instance.GetCreatureDataAsNo(creatureId);
			if( data != null )
			{
				SetPortrait( data );
			}
		}

		public CreatureData SetPortraitFromTableIndex( int tableIndex, int level = -1)
		{
			// Table indices below 1, such as 0 or -1, show the Empty state and return null instead
			// of building data.
			if( 1 > tableIndex )
			{
				ChangeState( PortraitState.Empty );

				return null;
			}

			// Builds display-only data: number -1, density 1, no upgrades, resistances or
			// abilities. With the default level of -1, OnSetPortrait hides the level label.
			CreatureData data = new CreatureData( -1, //no
				tableIndex, //creatureTableIndex
				level,//level
				1, //density
				0, //exp
				0, //resistFire
				0, //resistIce
				false, //isQuick
				0, //resistPoison
				0, //upgradePlus
				0, //powerUp
				0, //resistElect
				0, //ability1
				0, //ability2
				0, //ability3
				0//ability4
			);

			SetPortrait(data);

			// The level label is shown again only for a positive level, so a call that leaves
			// level at -1 keeps it hidden.
			if( 0 < data.level )
				_level.gameObject.SetActive( true );

			return data;
		}

		protected override PortraitBase OnSetPortrait(CreatureData data)
		{
			if( data == null )
				return this;

			// Resets the base visibility of the parts on every call, so nothing from the previous
			// creature stays visible.
			_level.gameObject.SetActive( true );
			_rarity.gameObject.SetActive( true );
			_stateLabelImage.gameObject.SetActive( false );
			_reinforce.gameObject.SetActive( false );
			_stateLabel.gameObject.SetActive( false );
			_deckLabel.gameObject.SetActive( false );
			_disabledSprite.gameObject.SetActive( false );

			// set art

			string atlasName = TableCreature.GetPotraitAtlasName( data.tableIndex );
			string portrait = TableCreature.GetPortraitName( data.tableIndex );
			Util.ATLAS.ChangeAtlasWithSprite(_slotSprite,atlasName,portrait);
			if( null != _empty )
				_empty.gameObject.SetActive( false );

			// set level
			int rarity = TableCreature.GetRarity( data.tableIndex );

			if (null != _transcendenceLevel)
				_transcendenceLevel.gameObject.SetActive(false);

			// A positive transcendence level replaces the level label; for example, transLevel 3
			// hides the level and shows "+3".
			if (data.transLevel > 0)
			{
				_level.gameObject.SetActive(false);

				if (null != _transcendenceLevel)
				{
					_transcendenceLevel.gameObject.SetActive(true);
					_transcendenceLevel.text = "+" + data.transLevel.ToString();
				}
			}
			else
			{
				// A level at or above the table maximum reads "Max" in the max colour. For
				// example, level 30 with a maximum of 30 shows "Max". A negative level hides the
				// label, and any other level shows its number.
				if (data.level >= TableCreature.GetMaxLevel(data.tableIndex))
				{
					_level.text = "Max";
					_level.color = UIDirectionHandler.GetPortraitMaxLevelColor();
				}
				else if (data.level < 0)
				{
					_level.gameObject.SetActive(false);
					_level.color = UIDirectionHandler.GetPortraitLevelColor();
				}
				else
				{
					_level.text = data.level.ToString();
					_level.color = UIDirectionHandler.GetPortraitLevelColor();
				}
			}

			// set rarity
			int starRarity = TableCreature.GetRarity(data.tableIndex);
			_rarity.spriteName = Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType(data.tableIndex), starRarity);

			// set max rarity
			if (null != _maxRarity)
			{
				_maxRarity.gameObject.SetActive(true);
				// D2 pads the value to two digits, so a maximum rarity of 5 selects
				// "img_contents_portrait_maxraritystar_05".
				_maxRarity.spriteName = string.Format("img_contents_portrait_maxraritystar_{0:D2}",TableCreature.GetMaxRarity(data.tableIndex));
			}
			
			// set portrait sprite
			if (string.IsNullOrEmpty(portrait))
			{
				portrait = "img_contents_portrait_none";
			}
			else
			{
				_slotSprite.spriteName = portrait;
			}

			// The reinforce label appears only for a positive upgradePlus and shows the bare
			// number, for example "2".
			if (data.upgradePlus > 0)
			{
				_reinforce.gameObject.SetActive(true);
				_reinforce.text = string.Empty + data.upgradePlus;
			}
			else
				_reinforce.gameObject.SetActive(false);
			
			// set lock icon
			_lockIcon.SetActive(data.isLock);

			// 특정상황에 고유한 이펙트를 씌우려 한다면 ChangeState를 오버라이드해 애니메이션을 실행시킬 수 있습니다.
			ChangeState(PortraitState.Normal);
			// Normal has no overlay case of its own in OnChangeState, so the end state is what was
			// set above plus OnChangeState's shared resets.
			return this;
		}

		/// <summary>
		/// Deselects the slot and shows the disabled overlay when isEnable is false.
		/// </summary>
		public void EnablePortrait(bool isEnable)
		{
			SelectSlot(false);
			_disabledSprite.gameObject.SetActive(!isEnable);
		}

		public void EnableLevel(bool isEnable) { _level.gameObject.SetActive(isEnable); }
		public void EnableMaxLevelIcon(bool isEnable) { _maxLevelIcon.SetActive(isEnable); }
		public void EnableNewIcon(bool isEnable) { _newEffect.SetActive(isEnable); }
		public void EnableLockIcon(bool isEnable) { _lockIcon.SetActive(isEnable); }
		public void EnableReinforceLevel(bool isEnable) { _reinforce.gameObject.SetActive(isEnable); }

		protected override void OnChangeState(PortraitState newState)
		{
			// Shared resets for every state: white tint, the "none" state image and a hidden empty
			// label. A state without a case, like Normal, gets only these.
			_slotSprite.color = Color.white;
			_stateLabelImage.spriteName = "img_contents_portrait_none";
			if( null != _empty )
				_empty.gameObject.SetActive( false );

			switch( newState )
			{
				case PortraitState.Empty:
				// Empty and Unknown show the empty portrait and hide the rarity, level, state,
				// selection, lock and deck parts.
				case PortraitState.Unknown:
					_slotSprite.spriteName = "img_contents_portrait_empty";
					if( null != _empty )
						_empty.gameObject.SetActive( true );
					_rarity.gameObject.SetActive( false );
					if( null != _maxRarity )
						_maxRarity.gameObject.SetActive( false );
					_level.gameObject.SetActive( false );
					_stateLabelImage.gameObject.SetActive( false );
					_selectedEffect.gameObject.SetActive( false );
					_lockIcon.SetActive( false );
					_stateLabel.gameObject.SetActive( false );
					_deckLabel.gameObject.SetActive( false );
					break;
				case PortraitState.Normal:
					break;
				case PortraitState.Equipped:
					// Equipped and Upgrade show both the state image and a localized label, while
					// Checked shows only its image.
					_stateLabelImage.gameObject.SetActive( true );
					_stateLabelImage.spriteName = "img_contents_portrait_equip";
					_stateLabel.text = Localization.Get("Equip");
					_stateLabel.gameObject.SetActive( true );
					break;
				case PortraitState.Checked:
					_stateLabelImage.gameObject.SetActive( true );
					_stateLabelImage.spriteName = "img_contents_portrait_check";
					break;
				case PortraitState.Upgrade:
					_stateLabelImage.gameObject.SetActive( true );
					_stateLabelImage.spriteName = "img_contents_portrait_request";
					_stateLabel.text = Localization.Get("Requesting");
					_stateLabel.gameObject.SetActive( true );
					break;
			}
		}

		public void SetStateLabelImageColor( Color color ){ _stateLabelImage.color = color; }

	}
}
