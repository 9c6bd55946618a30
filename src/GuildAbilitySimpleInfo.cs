// -------------------------------------------------------------
// GuildAbilitySimpleInfo.cs
// 作成日 : 2015/03/25
// 概要   : ギルドアビリティのシンプル情報
// -------------------------------------------------------------

using UnityEngine;

namespace Creatures{
public class GuildAbilitySimpleInfo : MonoBehaviour{

	/// <summary>
	/// Each value is a child index, so Awake binds widgets by sibling position under this
	/// transform. Reordering the prefab's children or this enum binds the wrong widgets.
	/// </summary>
	private enum Parts
	{
		AbilityIcon,
		Lock,
		OpenLevel,
		Select,
		Equip,
		AbilityLevel
	}

	//アビリティアイコン
	UISprite				_abilityIcon;
	//ロック
	GameObject				_lock;
	//開放レベル
	UILabel					_openLevel;
	//選択中フラグ
	GameObject				_selectAbility;
	//装備中フラグ
	GameObject				_equipAbility;
	//アビリティレベル
	UILabel					_abilityLevel;

	//選択時にコールする関数
	EventDelegate.Callback _callFunc;

	//解放時のアイコンカラー
	Color					_abilityOpenColor = new Color( 1f, 1f, 1f, 1f);
	//未開放時のアイコンカラー
	Color					_abilityNotOpenColor  = new Color( 0.3f, 0.3f, 0.3f, 1f);

	/// <summary>
	/// Caches the widgets that SetSimpleInfo, HideSimpleInfo and the flag setters all rely on, so
	/// it must run before any of them.
	/// </summary>
	void Awake()
	{
		_abilityIcon	 = transform.GetChild((int)Parts.AbilityIcon).GetComponent<UISprite>();
		_lock			 = transform.GetChild((int)Parts.Lock).gameObject;
		_openLevel		 = transform.GetChild((int)Parts.OpenLevel).GetComponent<UILabel>();
		_selectAbility	 = transform.GetChild((int)Parts.Select).gameObject;
		_equipAbility	 = transform.GetChild((int)Parts.Equip).gameObject;
		_abilityLevel 	 = transform.GetChild((int)Parts.AbilityLevel).GetComponent<UILabel>();
	}

	/// <summary>
	/// シンプル情報を設定
	/// </summary>
	/// <param name="abilityIndex">アビリティ番号</param>
	public void SetSimpleInfo( int abilityIndex )
	{
		// The selection marker is cleared on every refresh, so callers re-apply it through
		// SelectSimpleInfo afterwards.
		_selectAbility.SetActive(false);

		//アビリティ情報存在しない場合
		if( abilityIndex == -1 )
		{
			// -1 means the slot has no ability. Labels and flags are blanked, but the icon sprite
			// and colour keep their previous values.
			HideSimpleInfo();
		}
		else
		{
			//装備状態取得
			if(GSingleton<StorageUser>.instance.guildData.equipAbilityList.Contains(abilityIndex))
			{
				_equipAbility.SetActive(true);
			}
			else
			{
				_equipAbility.SetActive(false);
			}
			
			//解放Lvに達しているか
			//達してる場合
			if( TableGuildAbility.GetOpenAbilityLevel(abilityIndex) <= GSingleton<StorageUser>.instance.guildData.guildLevel )
			{
				// The slot counts as unlocked once the guild level reaches the ability's open
				// level; for example, open level 5 with guild level 5 is unlocked.
				_lock.SetActive(false);
				_openLevel.text = string.Empty;

				//レベル設定
				if(GSingleton<StorageUser>.instance.guildData.guildAbilityList.ContainsKey(abilityIndex))
				{
					_abilityLevel.text = GSingleton<StorageUser>.instance.guildData.guildAbilityList[abilityIndex].ToString();
				}
				else
				{
					// An unlocked ability with no entry in guildAbilityList is shown as level 0.
					_abilityLevel.text = "0";
				}
				//グレースケール解除
				Util.ATLAS.ChangeAtlasGrayscale( _abilityIcon, "UI/UIGrayscaleAtlas/", false );

				//アイコン加工
				_abilityIcon.color = _abilityOpenColor;
			}
			//達していない場合
			else
			{
				_lock.SetActive(true);
				// A locked slot shows the required level, built from "LV." and the open level, and
				// leaves the ability level blank.
				_openLevel.text = Util.Text.StringFormat( new string[] { "LV.", TableGuildAbility.GetOpenAbilityLevel(abilityIndex).ToString() } );
				_abilityLevel.text = string.Empty;
				
				//グレースケール設定
				Util.ATLAS.ChangeAtlasGrayscale( _abilityIcon, "UI/UIGrayscaleAtlas/", true );
				
				//アイコン加工
				_abilityIcon.color = _abilityNotOpenColor;
			}

			//アイコン設定
			_abilityIcon.spriteName = TableGuildAbility.GetAbilityicon(abilityIndex);
		}
	}

	/// <summary>
	/// シンプル情報が選択された時に発行される関数を設定
	/// </summary>
	/// <param name="call"></param>
	public void SetFunction( EventDelegate.Callback call )
	{
		_callFunc = call;
	}

	/// <summary>
	/// シンプル情報を非表示に
	/// </summary>
	public void HideSimpleInfo()
	{
		// Only labels and flag objects are reset; the icon sprite and colour are left untouched.
		_lock.SetActive(false);
		_openLevel.text = string.Empty;
		_selectAbility.SetActive(false);
		_equipAbility.SetActive(false);
		_abilityLevel.text = string.Empty;
	}

	/// <summary>
	/// シンプル情報選択フラグ
	/// </summary>
	public void SelectSimpleInfo(bool isSelect)
	{
		_selectAbility.SetActive(isSelect);
	}

	/// <summary>
	/// シンプル情報装備フラグ
	/// </summary>
	public void EquipSimpleInfo(bool isEquip)
	{
		// This overrides the equip flag that SetSimpleInfo derived from equipAbilityList, until
		// the next refresh.
		_equipAbility.SetActive(isEquip);
	}
}
}
