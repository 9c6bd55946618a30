/*
 * Collects static helpers used across the game, grouped in nested classes of Util. ATLAS swaps
 * NGUI atlases and sprites by loading atlas prefabs through ResourceLoader, choosing folders from
 * naming patterns. RANDOM routes arena and replay rolls to server-supplied values so they match
 * the server, and LOG wraps Unity logging and keeps an in-memory save log. GameContents holds
 * stat, skill and price formulas that read the Table classes and StorageUser, while Text, Path and
 * Localize build strings, resource paths and byte-limited text. The only shared state is the
 * random seed, the log list and the StringBuilder reused by Text.StringFormat.
 */
#define ENABLE_LOG

using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.IO;
using Creatures;

public static class Util
{
	//임시 SortComparer구문.
	public sealed class ReverseComparer<T> : System.Collections.Generic.IComparer<T>
	{
		readonly System.Collections.Generic.IComparer<T> original;

		public ReverseComparer(System.Collections.Generic.IComparer<T> original)
		{
			this.original = original;
		}

		public int Compare(T left, T right)
		{
			// Calls the wrapped comparer with the arguments swapped, so a sort using it orders
			// from largest to smallest. Comparing 3 with 5 returns the wrapped result for 5 with
			// 3.
			return original.Compare(right, left);
		}
	}

	public static class ElementalData
	{
		private static string _fireIconName		= "ui_icon_elemental_fire";
		private static string _waterIconName	= "ui_icon_elemental_water";
		private static string _natureIconName	= "ui_icon_elemental_nature";
		private static string _lightIconName	= "ui_icon_elemental_light";
		private static string _darkIconName		= "ui_icon_elemental_dark";
		private static string _fireBorderName	= "img_contents_portrait_fire";
		private static string _waterBorderName	= "img_contents_portrait_water";
		private static string _forestBorderName = "img_contents_portrait_forest";
		private static string _lightBorderName	= "img_contents_portrait_light";
		private static string _darkBorderName	= "img_contents_portrait_dark";
		private static string _noneBorderName	= "img_contents_portrait_empty";

		/// <summary>
		/// Maps an ElementalType to its portrait border sprite. Any other value gets the empty
		/// border.
		/// </summary>
		public static string GetBorderName(ElementalType type)
		{
			switch(type)
			{
			case ElementalType.Fire:	return _fireBorderName;
			case ElementalType.Water:	return _waterBorderName;
			case ElementalType.Forest:	return _forestBorderName;
			case ElementalType.Light:	return _lightBorderName;
			case ElementalType.Dark:	return _darkBorderName;

			default:					return _noneBorderName;			
			}
		}

		/// <summary>
		/// Takes the element as a plain index, following the order of the icon fields: 1 fire, 2
		/// water, 3 nature, 4 light, 5 dark. Any index outside 1 to 5 returns an empty string.
		/// </summary>
		public static string GetIconName(int elementalIndex)
		{
			switch(elementalIndex)
			{
			case 1:		return _fireIconName;
			case 2:		return _waterIconName;
			case 3:		return _natureIconName;
			case 4:		return _lightIconName;
			case 5:		return _darkIconName;
			default:	return string.Empty;
			}
		}

		/// <summary>
		/// Checks one direction only. It is true when myElemental is Forest against a Fire target,
		/// Water against Forest, Dark against Light or Fire against Water. Swapping the arguments
		/// can change the result, and a Dark target always gives false.
		/// </summary>
		public static bool IsOppositeElemental(ElementalType myElemental, ElementalType targetElemental)
		{
			switch(targetElemental)
			{
			case ElementalType.Fire:
				if(myElemental == ElementalType.Forest)
					return true;
				break;
			case ElementalType.Forest:
				if(myElemental == ElementalType.Water)
					return true;
				break;
			case ElementalType.Light:
				if(myElemental == ElementalType.Dark)
					return true;
				break;
			case ElementalType.Water:
				if(myElemental == ElementalType.Fire)
					return true;
				break;
			}

			return false;
		}
	}

	public static class Layer
	{
		/// <summary>
		/// Adds a new ChildSortingLayer component on every call and sets its layer name. A null
		/// object or an empty name leaves the object untouched.
		/// </summary>
		public static void SetSortingLayer(GameObject targetObject, string sortLayerName)
		{
			if (targetObject == null) {
				// 타겟이 되는 게임오브젝트가 없다. 필히 상위에서 객체를 생성해서 전달해줘야 한다.
				return;
			}

			if (string.IsNullOrEmpty(sortLayerName)) {
				// SortingLayer의 이름이 없음
				return;
			}

			// 전달받은 타겟 오브젝트에 ChildSortingLayer 컴포넌트를 추가하고 SortingLayer 이름을 설정해준다.
			ChildSortingLayer localChildSortingLayer = targetObject.AddComponent<ChildSortingLayer>();

			localChildSortingLayer._sortingLayerName = sortLayerName;
		}

		public static void SetSortingLayerByTile(GameObject targetObject, string sortLayerName, int tileId)
		{
			ChildSortingLayer childSortingLayer = targetObject.AddComponent<ChildSortingLayer>();
			childSortingLayer._sortingLayerName = sortLayerName;
		}

		/// <summary>
		/// Sets the layer on trs and then on every descendant, depth first.
		/// </summary>
		public static void ChangeLayersRecursively(Transform trs, int layer)
		{
			trs.gameObject.layer = layer;
			foreach (Transform child in trs)
			{
				Util.Layer.ChangeLayersRecursively(child, layer);
			}
		}
		public static void ChangeLayersRecursively(Transform trs, string name)
		{
			// LayerMask.NameToLayer looks the name up again at each level of the recursion.
			trs.gameObject.layer = LayerMask.NameToLayer(name);
			foreach (Transform child in trs)
			{
				Util.Layer.ChangeLayersRecursively(child, name);
			}
		}

		/// <summary>
		/// Sets sortingLayerName on every Renderer, ParticleSystem renderer and ParticleRenderer
		/// under childObject. Inactive ones are included because of the true argument.
		/// </summary>
		public static void SetSortingOrder(GameObject childObject, string sortingLayerName)
		{
			int i = 0;

			//랜더러
			Renderer[] renderChildList = childObject.GetComponentsInChildren<Renderer>(true);
			for (i = 0; i < renderChildList.Length; ++i)
			{
				renderChildList[i].sortingLayerName = sortingLayerName;
			}

			//파티클 시스템
			ParticleSystem[] particleSystemList = childObject.GetComponentsInChildren<ParticleSystem>(true);
			for (i = 0; i < particleSystemList.Length; ++i)
			{
				particleSystemList[i].renderer.sortingLayerName = sortingLayerName;
			}

			//파티클 렌더러
			ParticleRenderer[] particleRenderList = childObject.GetComponentsInChildren<ParticleRenderer>(true);
			for (i = 0; i < particleRenderList.Length; ++i)
			{
				particleRenderList[i].sortingLayerName = sortingLayerName;
			}

			// Then runs the same pass again for each direct child.
			for (i = 0; i < childObject.transform.childCount; ++i)
			{
				GameObject childChild = childObject.transform.GetChild(i).gameObject;
				SetSortingOrder(childChild, sortingLayerName);
			}
		}
	}

	public class ATLAS
	{
		public ATLAS()
		{
		}
		
		/// <summary>
		/// Switches a sprite between an atlas and its grayscale twin, which has the same name plus
		/// a "_Grayscale" suffix and lives in the same atlasPath folder. Always returns true.
		/// </summary>
		public static bool ChangeAtlasGrayscale(UISprite baseSprite, string atlasPath, bool isGray = false)
		{
			string baseAtlasName = baseSprite.atlas.name;
			// Strips a trailing "grayscale" segment in any letter case and rebuilds the remaining
			// segments joined by underscores through Text.StringFormat. A name without that
			// segment is kept whole; with isGray the suffix is then added back.
			string[] tempAtlasNameList = baseAtlasName.Split('_');
			if(string.Equals(tempAtlasNameList[tempAtlasNameList.Length-1], "grayscale", StringComparison.OrdinalIgnoreCase))
			{
				baseAtlasName = tempAtlasNameList[0];
				for(int loop = 1; loop < (tempAtlasNameList.Length - 1); loop++)
					baseAtlasName = Util.Text.StringFormat(baseAtlasName, "_", tempAtlasNameList[loop]);
			}
			if(isGray)
				baseAtlasName += "_Grayscale";

			// Loads the prefab only when the wanted name differs from the current atlas name,
			// ignoring case. Repeated calls with the same state therefore load nothing.
			if(baseSprite.atlas == null || !string.Equals(baseAtlasName, baseSprite.atlas.name, StringComparison.OrdinalIgnoreCase))
			{
				GameObject atlasGameObject = (GameObject)ResourceLoader.LoadResource(atlasPath, baseAtlasName + ".prefab", typeof(GameObject));
				UIAtlas atlas = atlasGameObject.GetComponent<UIAtlas>();
				baseSprite.atlas = atlas;
			}

			return true;
		}

		/// <summary>
		/// Loads the named atlas prefab on every call, with no comparison against the current
		/// atlas. It then sets the sprite name without checking that the sprite exists.
		/// </summary>
		public static bool ChangeAtlasWithSprite(UISprite baseSprite, string atlasPath, string atlasName, string spriteName)
		{
			GameObject atlasGameObject = (GameObject)ResourceLoader.LoadResource(atlasPath, atlasName + ".prefab", typeof(GameObject));
			UIAtlas atlas = atlasGameObject.GetComponent<UIAtlas>();

			baseSprite.atlas = atlas;
			baseSprite.spriteName = spriteName;

			return true;
		}

		/// <summary>
		/// Finds the atlas folder from the atlas name and swaps the atlas only when the name
		/// differs from the current one. Returns false, leaving spriteName unchanged, when the
		/// sprite is not in the resulting atlas.
		/// </summary>
		public static bool ChangeAtlasWithSprite(UISprite baseSprite, string atlasName, string spriteName)
		{
			// An empty atlasName keeps the current atlas, and only the sprite is looked up and
			// changed.
			if(!string.IsNullOrEmpty(atlasName) &&
			   (null == baseSprite.atlas ||
			   !string.Equals(atlasName, baseSprite.atlas.name, StringComparison.OrdinalIgnoreCase)))
			{
				StringBuilder sbPath = new StringBuilder("Atlas/");
				// The Contains tests run from most to least specific. DialogIllustAtlas and
				// ItemIllustAtlas also contain IllustAtlas, and InGamePortraitAtlas and
				// ItemPortraitAtlas contain PortraitAtlas, so reordering the tests would send
				// those atlases to the wrong folder.
				if(atlasName.Contains("DialogIllustAtlas"))
				{
					sbPath.Append("DialogIllustAtlas/");
				}
				else if(atlasName.Contains("ItemIllustAtlas"))
				{
					// The number after the first underscore picks a folder of eight tables, so
					// "ItemIllustAtlas_12" goes to Atlas/ItemIllustAtlas09_16/. A number outside 1
					// to 40 leaves the path at Atlas/, and a non-numeric part throws
					// FormatException.
					string[] nameNum = atlasName.Split('_');
					int tableNum = Convert.ToInt32(nameNum[1]);

					if(tableNum >= 1 && tableNum <= 8)
						sbPath.Append("ItemIllustAtlas01_08/");
					else if(tableNum >= 9 && tableNum <= 16)
						sbPath.Append("ItemIllustAtlas09_16/");
					else if(tableNum >= 17 && tableNum <= 24)
						sbPath.Append("ItemIllustAtlas17_24/");
					else if(tableNum >= 25 && tableNum <= 32)
						sbPath.Append("ItemIllustAtlas25_32/");
					else if(tableNum >= 33 && tableNum <= 40)
						sbPath.Append("ItemIllustAtlas33_40/");
				}
				else if(atlasName.Contains("IllustAtlas"))
				{
					// Same bucketing for illustration atlases up to 64, so "IllustAtlas_50" goes
					// to Atlas/IllustAtlas49_56/.
					string[] nameNum = atlasName.Split('_');
					int tableNum = Convert.ToInt32(nameNum[1]);

					if(tableNum >= 1 && tableNum <= 8)
						sbPath.Append("IllustAtlas01_08/");
					else if(tableNum >= 9 && tableNum <= 16)
						sbPath.Append("IllustAtlas09_16/");
					else if(tableNum >= 17 && tableNum <= 24)
						sbPath.Append("IllustAtlas17_24/");
					else if(tableNum >= 25 && tableNum <= 32)
						sbPath.Append("IllustAtlas25_32/");
					else if(tableNum >= 33 && tableNum <= 40)
						sbPath.Append("IllustAtlas33_40/");
					else if(tableNum >= 41 && tableNum <= 48)
						sbPath.Append("IllustAtlas41_48/");
					else if(tableNum >= 49 && tableNum <= 56)
						sbPath.Append("IllustAtlas49_56/");
					else if(tableNum >= 57 && tableNum <= 64)
						sbPath.Append("IllustAtlas57_64/");
				}

				else if(atlasName.Contains("InGamePortraitAtlas"))
				{
					sbPath.Append("InGamePortraitAtlas/");
				}
				else if(atlasName.Contains("ItemPortraitAtlas"))
				{
					sbPath.Append("ItemPortraitAtlas/");
				}
				else if(atlasName.Contains("PortraitAtlas"))
				{
					sbPath.Append("PortraitAtlas/");
				}
				

				GameObject atlasGameObject = (GameObject)ResourceLoader.LoadResource(sbPath.ToString(), atlasName + ".prefab", typeof(GameObject));
				// A missing prefab is logged, and the sprite keeps its current atlas.
				if(atlasGameObject != null)
				{
					UIAtlas atlas = atlasGameObject.GetComponent<UIAtlas>();
					baseSprite.atlas = atlas;
				}
				else
				{
					LOG.DebugError("Err> atlasGameObject is NULL : atlasName = " + atlasName);
				}
			}
			
			// The sprite name is checked in whatever atlas is now set, whether or not it was just
			// replaced.
			if(null == baseSprite.atlas.GetSprite(spriteName))
			{
				Debug.LogError(string.Format(" Err> Util.ChangeAtlasWithSprite () - no '{0}' sprite in '{1}'atlas", spriteName, baseSprite.atlas.name));
				return false;
			}

			baseSprite.spriteName = spriteName;
			
			return true;
		}

		/// <summary>
		/// Loads the atlas for a language-specific text effect. The folder comes from
		/// Path.GetEffectNGUIPath and the prefab name from Path.GetEffectNGUIPrefabName. An empty
		/// atlasName does nothing, and an empty spriteName still swaps the atlas but keeps the old
		/// sprite name.
		/// </summary>
		public static void ChangeImageTextPvPAtlas(UISprite baseSprite, string atlasName, string spriteName)
		{
			if(string.IsNullOrEmpty(atlasName))
				return;

			if(null == baseSprite.atlas ||
			   !string.Equals(atlasName, baseSprite.atlas.name, StringComparison.OrdinalIgnoreCase))
			{
				GameObject atlasGameObject = null;

				atlasGameObject = (GameObject)ResourceLoader.LoadResource(Util.Path.GetEffectNGUIPath() , Util.Path.GetEffectNGUIPrefabName(atlasName));
			
				UIAtlas atlas = atlasGameObject.GetComponent<UIAtlas>();
				baseSprite.atlas = atlas;

			}
			
			if(string.IsNullOrEmpty(spriteName))
				return;

			baseSprite.spriteName = spriteName;
			
		}

		/// <summary>
		/// 이미지 크리처 포트레이트 Atlas 셋팅
		/// </summary>
		/// <param name="tableId">Table identifier.</param>
		/// <param name="portrait">Portrait.</param>
		/// <param name="rairity">Rairity.</param>
		/// <param name="rairityMax">Rairity max.</param>
		public static void SetCreaturePortraitImage(int tableId, UISprite portrait, UISprite rairity, UISprite rairityMax)
		{
			//이미지
			Util.ATLAS.ChangeAtlasWithSprite( portrait, TableCreature.GetPotraitAtlasName(tableId), TableCreature.GetPortraitName(tableId) );

			//등급(고정성)
			Util.ATLAS.ChangeAtlasWithSprite( rairity, "PortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreature.GetGradeType (tableId), TableCreature.GetRarity(tableId)) );

			//최대 등급
			Util.ATLAS.ChangeAtlasWithSprite( rairityMax, "PortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreature.GetMaxRarity(tableId)) );	// D2 : 두자리수
		}

		/// <summary>
		/// Sets the same three sprites as SetCreaturePortraitImage, for creature items. The
		/// portrait comes from the item table, the fixed star from ItemPortraitAtlas_01 named by
		/// grade and rarity, and the max-rarity star with the rarity in two digits, so 5 gives
		/// img_contents_portrait_maxraritystar_05.
		/// </summary>
		public static void SetItemPortraitImage(int tableId, UISprite portrait, UISprite rairity, UISprite rairityMax)
		{
			//이미지
			Util.ATLAS.ChangeAtlasWithSprite( portrait, TableCreatureItem.GetItemPotraitAtlasName(tableId), TableCreatureItem.GetItemPotraitName(tableId) );

			//등급(고정성)
			Util.ATLAS.ChangeAtlasWithSprite( rairity, "ItemPortraitAtlas_01", Util.GameContents.GetFixedStarImgNameForPortrait(TableCreatureItem.GetItemGradeType (tableId), TableCreatureItem.GetItemRarity(tableId)) );

			//최대 등급
			Util.ATLAS.ChangeAtlasWithSprite( rairityMax, "ItemPortraitAtlas_01", string.Format("img_contents_portrait_maxraritystar_{0:D2}", TableCreatureItem.GetMaxRarity(tableId)) );	// D2 : 두자리수
		}
		
	}

	//------------ RayCast 관련 함수
	public class Raycast
	{
		public Raycast()
		{

		}

		/// <summary>
		/// Casts from Camera.main through the current mouse position. Only when the first hit
		/// collider carries the tag does tile get that object's Tile component, which is null if
		/// there is none, and the method returns true.
		/// </summary>
		public static bool RayCastTagObject(string tagName, float rayLength, ref Creatures.Tile tile)
		{
			Ray ray;
			RaycastHit hitInfo;

			ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			if(Physics.Raycast(ray, out hitInfo, rayLength))
			{
				if(hitInfo.collider.tag == tagName)
				{
					tile = hitInfo.collider.gameObject.GetComponent<Tile>();
					return true;
				}
			}
			return false;
		}

		public static bool RayCastLayerObject(Camera camera, string LayerName, float rayLength, Vector3 mousePos, ref GameObject pickedObject)
		{
			Ray ray;
			RaycastHit hitInfo;
			Vector3 pos = mousePos;

			ray = camera.ScreenPointToRay(pos);

			// The mask has only the named layer's bit set, so colliders on other layers are
			// ignored. pickedObject is left unchanged on a miss.
			if (Physics.Raycast(ray, out hitInfo, rayLength, (1 << LayerMask.NameToLayer(LayerName))))
			{
				pickedObject = hitInfo.collider.gameObject;
				return true;
			}
			return false;
		}
	}

	public class RANDOM
	{
		public RANDOM()
		{
		
		}
		/// <summary>
		/// Seed state shared by all GetRandom calls. 0 means it has not been seeded yet.
		/// </summary>
		public static long _seed = 0;

		/// <summary>
		/// In arena and replay dungeons the value comes from GameHandler.data.GetRandomByServer, so
		/// the client draws the same numbers the server used. Everywhere else it is a local roll
		/// from GetRandom.
		/// </summary>
		public static int GetRandomInGame(int minValue, int maxValue)
		{
			int randomRet = 0;

			// 크리처 카드뽑기, 이벤트 아이템 받기, 타임어택 소환시 정수 값이 서버와 일치하도록 처리
		
			if(GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ArenaDungeon ||
			   GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon)
			{
				// 서버에서 받은 데이터에서만 값을 가져온다
				randomRet = GameHandler.data.GetRandomByServer(minValue, maxValue);
			}
			else
			{
				// 랜덤 함수를 사용해서 값을 반환한다
				randomRet = GetRandom(minValue, maxValue);
			}

			return randomRet;
		}

		/// <summary>
		/// Reseeds Unity's global generator on every call. The first call uses the current tick
		/// count; each later call uses the previous seed plus one, truncated to int when assigned.
		/// Random.Range with int bounds excludes maxValue, so GetRandom(1, 100) returns 1 to 99.
		/// </summary>
		public static int GetRandom(int minValue, int maxValue)
		{
			if(_seed == 0)
			{
				_seed = DateTime.Now.Ticks;
			}
			else
			{
				_seed++;
			}
			UnityEngine.Random.seed = (int)_seed;

			return UnityEngine.Random.Range(minValue, maxValue);
		}

		// 확률이 맞았는지 체크(백분율)
		public static bool IsProbabilityOK(float inRatio)
		{
			// The ratio is a fraction: 0.35 becomes 35 and succeeds when the roll from
			// GetRandomInGame(1, 100) is 35 or less. Values over 1 are clamped to 100 with a
			// warning.
			int inRatioPer = Mathf.FloorToInt(inRatio * 100f);
			
			if (inRatioPer > 100)
			{
				Debug.LogWarning("ratio value is so large");
				inRatioPer = 100;
			}
			int getRandom = RANDOM.GetRandomInGame(1, 100);
			
			if (inRatioPer >= getRandom)
			{
				return true;
			}
			return false;
		}

		//확률이 맞았는지 체크(만분율)
		public static bool IsProbabilityOK(int inRatio)
		{
			// Here the ratio is in ten-thousandths: 2500 succeeds when the roll from
			// GetRandomInGame(1, 10000) is at most 2500.
			int getRandom = RANDOM.GetRandomInGame(1, 10000);
			if (getRandom <= inRatio)
			{
				return true;
			}
			return false;
		}
	}

	public static class SOUND
	{
		/// <summary>
		/// Plays nothing when either argument is null or the SFX option is off. One-shot playback
		/// layers the clip over whatever the source is already playing. Otherwise the clip replaces
		/// the source's clip and loops until something else stops it.
		/// </summary>
		public static void PlaySound(AudioSource audioSource, AudioClip audioClip, bool isOneShot = true)
		{
			if (null == audioSource)
			{
				return;
			}

			if (null == audioClip)
			{
				return;
			}

			if (false == GSingleton<StorageGameOption>.instance.isSfxOn)
			{
				return;
			}

			if (isOneShot)
				audioSource.PlayOneShot(audioClip);
			else
			{
				audioSource.clip = audioClip;
				audioSource.loop = true;
				audioSource.Play();
			}
		}
	}

	public static class FILE
	{
		/// <summary>
		/// Deletes every file with the given extension under dirPath and all its subfolders. The
		/// extension is given without the dot, so "tmp" matches *.tmp.
		/// </summary>
		public static void DeleteFilesByExtension(string dirPath, string extension)
		{
			DirectoryInfo folder = new DirectoryInfo(dirPath);
			FileInfo[] files;

			string deleteExtension = string.Format( "*.{0}", extension );
			files = folder.GetFiles(deleteExtension, SearchOption.AllDirectories);
			if (files.Length <= 0) return;

			for (int i = 0; i < files.Length; ++i)
			{
				// Attributes are reset to Normal only when they equal ReadOnly exactly. Any other
				// attribute combination goes straight to Delete.
				if (files[i].Attributes == FileAttributes.ReadOnly)
					files[i].Attributes = FileAttributes.Normal;
				files[i].Delete();
			}
		}
	}

	public class LOG
	{
		public LOG()
		{
		}
		/// <summary>
		/// Save-log lines collected by AddLog. They stay in memory until ClearLogFile is called.
		/// </summary>
		static List<string> _logMessages = new List<string>();

		public static void DebugNetwork(string log)
		{
			Debug.Log(log);
		}

		public static void DebugUI(string log)
		{
			DebugColor(log, "#80FF80", LogAuthor.UI);
		}
		
		public static void DebugInGame(string log)
		{
			DebugColor(log, "orange", LogAuthor.InGame);
		}
		
		/// <summary>
		/// Prefixes the message with up to four stack frames, outermost first and ending with this
		/// method's own frame. Each frame reads file::Method() - Line : n =&gt;, with the file name
		/// cut after the last backslash, and a frame without file information shows only method and
		/// line. The result is stored through AddLog, and it is printed in green only when
		/// isShowLog is true.
		/// </summary>
		public static void DebugSaveLog(string log, bool isShowLog = false)
		{
			System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);
			string tempMsg = string.Empty;
			
			int stackCount = stackTrace.FrameCount > 4 ? 4 : stackTrace.FrameCount;
			
			for (int i = stackCount - 1; i >= 0; i--)
			{
				System.Diagnostics.StackFrame frame = stackTrace.GetFrame(i);
				string rootPath = frame.GetFileName();
				if (rootPath == null)
				{
					tempMsg += frame.GetMethod().Name + "() Line : " + frame.GetFileLineNumber() + " => ";
				}
				else
				{
					int rootIndex = rootPath.LastIndexOf("\\");
					if(rootIndex < 0)
						rootIndex = 0;
					else
						rootIndex += 1;
					
					tempMsg += rootPath.Substring(rootIndex) + "::" + frame.GetMethod().Name + "() - Line : " + frame.GetFileLineNumber() + " => ";
				}
			}
			
			tempMsg += "[LOG : ";
			tempMsg += log;
			tempMsg += "]";
			
			AddLog( tempMsg );

			if(isShowLog)
			{
				DebugColor(log, "#80FF80", LogAuthor.Save);
			}
		}

		public static void DebugColor(string log, string color, LogAuthor author)
		{
			// The rich-text color and author tag are added only in the editor, where the console
			// renders them. Builds print the bare message.
			if(Application.isEditor)
			{
				StringBuilder temp = new StringBuilder();
				
				temp.Remove(0, temp.Length);
				temp.Append("<color="); temp.Append(color); temp.Append(">");
				if(author != LogAuthor.None)
				{
					temp.Append("<Logger:"); temp.Append(author.ToString()); temp.Append("> ");
				}
				temp.Append(log); temp.Append("</color>");
				SetLog(temp.ToString(), null, LoggerType.Log);
			}
			else
			{
				SetLog(log, null, LoggerType.Log);
			}
		}
		public static void DebugLog(string log)
		{
			SetLog(log, null, LoggerType.Log);
		}

		public static void DebugLog(string log, UnityEngine.Object context)
		{
			SetLog(log, context, LoggerType.Log);
		}

		public static void DebugWarning(string log)
		{
			SetLog(log, null, LoggerType.LogWarning);
		}

		public static void DebugError(string log)
		{
			SetLog(log, null, LoggerType.LogError);
		}

		/// <summary>
		/// Central switch that forwards to Debug.Log, LogWarning or LogError, passing an optional
		/// context object that the console can highlight.
		/// </summary>
		private static void SetLog(string log, UnityEngine.Object context, LoggerType type)
		{
			switch(type)
			{
			case LoggerType.Log:	Debug.Log(log, context);			break;
			case LoggerType.LogWarning:	Debug.LogWarning(log, context);		break;
			case LoggerType.LogError:	Debug.LogError(log, context);		break;
			}
		}

		public static void AddLog(string log)
		{
			_logMessages.Add( log );
		}

		public static void ClearLogFile()
		{
			_logMessages.Clear ();
		}

		public static void SaveLogFile()
		{
		}
	}

	public static class GameContents
	{
	/// <summary>
	/// Builds the fixed-star portrait sprite name from the lower-case grade name and "_0" plus the
	/// rarity, so rarity 3 ends in _03. The pieces go through Text.StringFormat, and so through
	/// Localization.Get.
	/// </summary>
	public static string GetFixedStarImgNameForPortrait(CreatureGrade grade, int rarity)
	{
		return Util.Text.StringFormat("img_portrait_", grade.ToString().ToLower(), "_0", rarity.ToString());
	}

	public static string GetFixedStarImgNameForPortrait(CreatureItemGrade grade, int rarity)
	{
		return Util.Text.StringFormat("img_portrait_", grade.ToString().ToLower(), "_0", rarity.ToString());
	}

	public static string GetFixedStarImgName(CreatureGrade grade, int rarity)
	{
		return Util.Text.StringFormat("icon_star_", grade.ToString().ToLower(), "_0", rarity.ToString());
	}

	/// <summary>
	/// Sets the same grade star sprite on every child of parent. Every child is expected to carry a
	/// UISprite.
	/// </summary>
	public static void GetOneStarImgName(CreatureGrade grade, Transform parent)
	{
			for (int i = 0; i < parent.childCount; ++i)
			{
				parent.GetChild(i).GetComponent<UISprite>().spriteName = Util.Text.StringFormat("icon_star_", grade.ToString().ToLower());
			}
	}

	public static void GetOneStarImgName(CreatureItemGrade grade, Transform parent)
	{
		for (int i = 0; i < parent.childCount; ++i)
		{
			parent.GetChild(i).GetComponent<UISprite>().spriteName = Util.Text.StringFormat("icon_star_", grade.ToString().ToLower());
		}
	}

	public static string GetOneSmallStarImgName(CreatureGrade grade, int rarity)
	{
		return Util.Text.StringFormat("icon_star_small_", grade.ToString().ToLower());
	}

	public static string GetOneSmallStarImgName(CreatureItemGrade grade, int rarity)
	{
		return Util.Text.StringFormat("icon_star_small_", grade.ToString().ToLower());
	}

		//해상도에 맞춰서 카메라의 Size값을 변경해준다.
		public static void UpdateResolutionToCamera( Camera cam, float nPerWidth, float nPerHeight )
		{
			// Compares the screen-to-reference ratio on each axis. When the width ratio is the
			// smaller one and the camera renders to the screen, the orthographic size grows by
			// their quotient so the reference width stays visible. For a 480x800 reference on a
			// 720x1600 screen the ratios are 1.5 and 2.0, so size 5 becomes about 6.67.
			float fDistribute = Screen.width / nPerWidth;
			float fNDistribute = Screen.height / nPerHeight;

			if (fDistribute < fNDistribute && null == cam.targetTexture)
			{				
				float fOrselnty = cam.orthographicSize;
				cam.orthographicSize = fNDistribute / fDistribute * fOrselnty; 
			}
		}

		/// <summary>
		/// Two skills count as the same type only when both their primary and secondary types from
		/// TableCreatureSkill match.
		/// </summary>
		public static bool IsSameTypeSkill(int a_skillId, int b_skillId)
		{
			SkillPrimaryType a_primary = TableCreatureSkill.GetPrimaryType(a_skillId);
			SkillPrimaryType b_primary = TableCreatureSkill.GetPrimaryType(b_skillId);
			if(a_primary != b_primary)
			{
				return false;
			}
			
			SkillSecondaryType a_secondary = TableCreatureSkill.GetSecondaryType(a_skillId);
			SkillSecondaryType b_secondary = TableCreatureSkill.GetSecondaryType(b_skillId);
			if(a_secondary != b_secondary)
			{
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Returns null for item types without a case here, so callers must handle a missing sprite
		/// name. GuildGold reuses the gold icon.
		/// </summary>
		public static string GetItemTypeSpriteName(ItemType rewardItemType, int rewardNo = -1)
		{
			string name = null;
			switch(rewardItemType)
			{
			case ItemType.Ap:				name = "icon_ap";					break;
			case ItemType.Bp:				name = "icon_bp";					break;
			case ItemType.Cp:				name = "icon_cp";					break;
			case ItemType.Gem:				name = "icon_gem";					break;
			case ItemType.Gold:				name = "icon_gold";					break;
			case ItemType.Gp:				name = "icon_gp";					break;
			case ItemType.Token:			name = "icon_token";				break;
			case ItemType.SweepTicket:		name = "icon_sweepticket";			break;
			case ItemType.SpecialRoulettePoint: name = "icon_specialroulettepoint"; break;
			case ItemType.RetryRoulette:	name = "icon_retry";				break;
				
				//인벤토리 확장
			case ItemType.InventoryExpansion:		name = "icon_item_backpack_01";		break;
			case ItemType.WeaponInventoryExpansion:		name = "icon_item_backpack_02";		break;
			case ItemType.ProtectionInventoryExpansion:		name = "icon_item_backpack_03";		break;
			case ItemType.AccessoryInventoryExpansion:		name = "icon_item_backpack_04";		break;
			case ItemType.RuneInventoryExpansion:		name = "icon_item_backpack_05";		break;
				
			case ItemType.RetentionBox :			name = "icon_item_retentionbox_01";	break;
			case ItemType.GuildGold : name = "icon_gold";		break;
			case ItemType.User_Exp : name = "icon_item_retentionbox_02";		break;
			case ItemType.DC : name = "icon_crystal";		break;
			case ItemType.AD : name = "icon_ad";		break;
			case ItemType.RP : name = "icon_rp";		break;

			}
			
			return name;
		}

		/// <summary>
		/// Returns null for option types without a case, and AtkRatio maps to an empty label.
		/// </summary>
		public static string GetItemAbilityTypeName(ItemOptionType iteomoptiontype)
		{
			string name = null;
			switch(iteomoptiontype)
			{
			case ItemOptionType.AtkValue:		name = "ATK";					break;
			case ItemOptionType.DefValue:		name = "DEF";					break;
			case ItemOptionType.HpValue:		name = "HP";					break;
			case ItemOptionType.AtkRatio:		name = "" ;					break;
			}
			
			return name;
		}

		//재화종류에 따른 가격 체크
		public static bool LackGoodsCheck(int itemNo)
		{
			// Reads the user's balance in the shop item's cost currency and returns false only
			// when it is below the cost. A currency without a case returns true without any check.
			// For example, a 500 gold cost with 300 gold on hand returns false.
			long myPresentValue = 0;
			switch (TableShop.GetBuyCostType(itemNo))
			{
			case ItemType.Gem:
				myPresentValue = GSingleton<StorageUser>.instance.gem;
				break;
			case ItemType.Gold:
				myPresentValue = GSingleton<StorageUser>.instance.gold;
				break;
			case ItemType.Gp:
				myPresentValue = GSingleton<StorageUser>.instance.guildPoint;
				break;
			case ItemType.Cp:
				myPresentValue = GSingleton<StorageUser>.instance.creaturePoint;
				break;
			case ItemType.Token:
				myPresentValue = GSingleton<StorageUser>.instance.token;
				break;
			case ItemType.DC:
				myPresentValue = GSingleton<StorageUser>.instance.crystal;
				break;
			case ItemType.AD:
				myPresentValue = GSingleton<StorageUser>.instance.adventPoint;
				break;
			case ItemType.GuildGold:
				myPresentValue = GSingleton<StorageUser>.instance.guildData.guildGold;
				break;
			case ItemType.RP:
				myPresentValue = GSingleton<StorageUser>.instance.guildRaidPoint;
				break;
			default:
				return true;
			}
			
			if(myPresentValue < TableShop.GetBuyCostAmount(itemNo))
			{
				return false;
			}
			return true;


		}
		//레이드 보스 데미지 단계별 체력리스트 삽입
		public static void GetRaidDamageGradeList(ref List<int> damageGradeList)
		{
			// A null list is left alone. Otherwise it is cleared and refilled with one HP
			// threshold per grade in TableInitData's dealing list for key 1.
			if (damageGradeList == null)
				return;

			List<int> gradeList=TableInitData.GetDealingForGradeList(1);
			damageGradeList.Clear();
			
			int Hp=0;

			// With no red-team creatures the stored raid boss HP is used; otherwise the HP of the
			// first red-team creature comes from TableCreature.
			if(GameHandler.data.redTeamCreatures.Count==0)
			{
				Hp=(int)GSingleton<StorageDungeon>.instance.raidBossHp;
			}
			else{
				CreatureActivatior creature=GameHandler.data.redTeamCreatures[0];
				Hp=TableCreature.GetCreatureHP(creature.GetCreatureGameData().creaturedata,true,true,true);
			}

			for(int i=0; i<gradeList.Count; i++)
			{
				// Grades are in ten-thousandths of HP. With HP 200000, a grade of 2500 adds 50000,
				// truncated toward zero.
				float result=(float)gradeList[i]/10000;
				int resultValue=(int)(Hp*result);
				damageGradeList.Add(resultValue);
			}
		}


		/// <summary>
		/// Linear growth: base + (skillLevel - 1) × increase + skillUpgradeLevel × upgrade. Base
		/// 10, increase 2, level 3 and one upgrade worth 5 give 10 + 4 + 5 = 19. Level 1 with
		/// upgrade 0 gives the base value.
		/// </summary>
		public static float GetSkillValue(int skillId, int skillLevel = 1, int skillUpgradeLevel = 0)
		{
			float retValue = 0f;

			retValue = TableCreatureSkill.GetValue(skillId);
			retValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseValue(skillId);
			retValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeValue(skillId);
			return retValue;
		}

		/// <summary>
		/// Same formula as GetSkillValue, applied to the multi columns.
		/// </summary>
		public static float GetSkillMulti(int skillId, int skillLevel = 1, int skillUpgradeLevel = 0)
		{
			float retValue = 0f;
			
			retValue = TableCreatureSkill.GetMulti(skillId);
			retValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseMulti(skillId);
			retValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeMulti(skillId);
			return retValue;
		}

		/// <summary>
		/// Same formula on the ratio columns, then scaled by 100 to a percent, so a total of 0.15
		/// returns 15.
		/// </summary>
		public static float GetSkillRatio(int skillId, int skillLevel = 1, int skillUpgradeLevel = 0)
		{
			float retValue = 0f;
			
			retValue = TableCreatureSkill.GetRatio(skillId);
			retValue += (skillLevel - 1) * TableCreatureSkill.GetIncreaseRatio(skillId);
			retValue += skillUpgradeLevel * TableCreatureSkill.GetUpgradeRatio(skillId);
			retValue *= 100f;
			return retValue;
		}


		/// <summary>
		/// Base value plus (skillLevel - 1) increases, so level 1 returns the base.
		/// </summary>
		public static float GetCreatureItemValue(int tableIndex, int skillLevel)
		{
			float retValue = 0f;
			
			retValue = TableCreatureItem.GetItemBaseValue(tableIndex);
			retValue += (skillLevel - 1) * TableCreatureItem.GetItemIncreaseValue(tableIndex);
			return retValue;
		}


		public static float GetItemAbilityValue(int skillId)
		{
			float retValue = 0f;
			
			retValue = TableCreatureItemAbility.GetItemBaseValue(skillId);
			
			return retValue;
		}

		public static float GetItemAbilityMulti(int skillId)
		{
			float retValue = 0f;
			
			retValue = TableCreatureItemAbility.GetItemBaseMulti(skillId);
			
			return retValue;
		}

		public static float GetItemAbilityRatio(int skillId)
		{
			float retValue = 0f;
			
			// Scaled by 100 like GetSkillRatio, so the value reads as a percent.
			retValue = TableCreatureItemAbility.GetItemBaseRatio(skillId);
			retValue *= 100f;

			return retValue;
		}

		/// <summary>
		/// Sums GetCreatureItemValue over the weapon, protection, accessory and rune slots whose
		/// item option type equals type; a slot number of 0 or less counts as empty. If any
		/// occupied slot's item cannot be found in the inventory, the method returns 0 outright and
		/// drops what earlier slots added.
		/// </summary>
		public static float GetCreatureItemValueByType(CreatureData data, ItemOptionType type)
		{
			float retValue = 0f;
			if(data.itemEquipWeapon > 0)
			{
				ItemData item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(data.itemEquipWeapon);
				if(item == null)
				{
					return 0f;
				}

				if(TableCreatureItem.GetOptionType(item.tableIndex) == type)
				{
					retValue += GetCreatureItemValue(item.tableIndex, item.level);
				}
			}

			if(data.itemEquipProtection > 0)
			{
				ItemData item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(data.itemEquipProtection);
				if(item == null)
				{
					return 0f;
				}
				
				if(TableCreatureItem.GetOptionType(item.tableIndex) == type)
				{
					retValue += GetCreatureItemValue(item.tableIndex, item.level);
				}
			}

			if(data.itemEquipAccessory > 0)
			{
				ItemData item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(data.itemEquipAccessory);
				if(item == null)
				{
					return 0f;
				}
				
				if(TableCreatureItem.GetOptionType(item.tableIndex) == type)
				{
					retValue += GetCreatureItemValue(item.tableIndex, item.level);
				}
			}
			
			if(data.itemEquipRune > 0)
			{
				ItemData item = GSingleton<StorageUser>.instance.GetInvenItemDataAsNo(data.itemEquipRune);
				if(item == null)
				{
					return 0f;
				}
				
				if(TableCreatureItem.GetOptionType(item.tableIndex) == type)
				{
					retValue += GetCreatureItemValue(item.tableIndex, item.level);
				}
			}

			return retValue;
		}



		public static float GetGuildAssistAbilityRatio(int skillId, int skillLevel)
		{
			float retValue = 0f;
			
			// Both table columns are scaled by 0.001 and the sum by 10, which divides by 100
			// overall. Ratio 50, increase 10 and level 3 give (0.05 + 0.02) × 10 = 0.7.
			retValue = TableGuildAssistAbility.GetRatio(skillId) * 0.001f;
			retValue += ((skillLevel - 1) * (TableGuildAssistAbility.GetIncreaseRatio(skillId) * 0.001f) );
			retValue *= 10f;
			
			return retValue;
		}



		// 현재 크리처 장비 포함 공격력
		public static int GetCreatureBaseAttack(CreatureData creaturedata)
		{
			int ret = 0;
			float retTemp = 0f;
			float ratioTemp = 0f;
			float multiTemp = 0f;
			retTemp = TableCreature.GetCreatureAttack(creaturedata, true, true, true);

			for(int i=0; i<creaturedata.itemDataList.Count; i++)
			{
				retTemp += creaturedata.itemDataList[i].itemOptionData.GetAttackValue();
				ratioTemp += creaturedata.itemDataList[i].itemOptionData.GetAttackRatio();
				multiTemp += creaturedata.itemDataList[i].itemOptionData.GetAttackMulti();
			}
			// Flat values are added to the table attack first; then the summed ratios and the
			// summed multis each apply once. A base of 100 with +20, ratio 0.1 and multi 0.05
			// gives 120 × 1.1 × 1.05 = 138.6, floored to 138.
			retTemp = retTemp * (1f + ratioTemp) * (1f + multiTemp);
			ret = Mathf.FloorToInt(retTemp);
			return ret;
		}
		
		// 현재 크리처 장비 포함 방어력
		public static int GetCreatureBaseDefense(CreatureData creaturedata)
		{
			float retTemp = 0f;
			float ratioTemp = 0f;
			float multiTemp = 0f;
			retTemp = TableCreature.GetCreatureDef(creaturedata, true, true, true);
			
			for(int i=0; i<creaturedata.itemDataList.Count; i++)
			{
				retTemp += creaturedata.itemDataList[i].itemOptionData.GetDefenseValue();
				ratioTemp += creaturedata.itemDataList[i].itemOptionData.GetDefenseRatio();
				multiTemp += creaturedata.itemDataList[i].itemOptionData.GetDefenseMulti();
			}	
			// Same order as attack: flat values, then ratio, then multi, floored.
			retTemp = retTemp * (1f + ratioTemp) * (1f + multiTemp);
			return Mathf.FloorToInt(retTemp);
		}
		
		// 현재 크리처 장비 포함 체력
		public static int GetCreatureBaseHp(CreatureData creaturedata)
		{
			float retTemp = 0f;
			float ratioTemp = 0f;
			float multiTemp = 0f;
			retTemp = TableCreature.GetCreatureHP(creaturedata, true, true, true);
			
			for(int i=0; i<creaturedata.itemDataList.Count; i++)
			{
				retTemp += creaturedata.itemDataList[i].itemOptionData.GetHpValue();
				ratioTemp += creaturedata.itemDataList[i].itemOptionData.GetHpRatio();
				multiTemp += creaturedata.itemDataList[i].itemOptionData.GetHpMulti();
			}	
			// Same order again for HP: flat values, then ratio, then multi, floored.
			retTemp = retTemp * (1f + ratioTemp) * (1f + multiTemp);
			return Mathf.FloorToInt(retTemp);
		}

		// 현재 장비 포함 크리처 크리티컬
		public static int GetCreatureCriticalChance(CreatureData creaturedata)
		{
			float retTemp = TableCreature.GetCreatureCritical(creaturedata, true, true, true);
			float ratioTemp = 0f;
			for(int i=0; i<creaturedata.itemDataList.Count; i++)
			{
				ratioTemp += creaturedata.itemDataList[i].itemOptionData.GetCriticalRatio();
			}
			// Critical has no flat or multi part. Only the summed ratios scale the table value
			// before flooring.
			retTemp *= (1f + ratioTemp);
			return Mathf.FloorToInt(retTemp);
		}

		//크리처 아이템 설명
		public static string GetCreatureItemOptionDescription(int optionIndex)
		{
		
			// The ability description is a format string whose {0}, {1} and {2} take the base
			// value, the base multi and the base ratio times 100.
			string retString = string.Format (Creatures.TableCreatureItemAbility.GetDescription(optionIndex), 
			                                  Creatures.TableCreatureItemAbility.GetItemBaseValue(optionIndex), 
			                                  Creatures.TableCreatureItemAbility.GetItemBaseMulti(optionIndex), 
			                                  Creatures.TableCreatureItemAbility.GetItemBaseRatio(optionIndex) * 100f);
			return retString;
		}

		//크리처 아이템 종류에 따른 종류표시
		public static string GetItemTypeSpriteName(int itemtableIndex)
		{
			// Returns an empty string for item types without a case.
			CreatureItemType type = TableCreatureItem.GetItemType(itemtableIndex);
			string imageName = string.Empty;
			
			switch(type)
			{
			case CreatureItemType.Dedicated:	imageName = "icon_itemtype_dedicated";	break;
			case CreatureItemType.Weapon:		imageName = "icon_itemtype_wapon";		break;
			case CreatureItemType.Protection:	imageName = "icon_itemtype_protection";	break;
			case CreatureItemType.Accessory:	imageName = "icon_itemtype_accessory";	break;
			case CreatureItemType.Rune:			imageName = "icon_itemtype_rune";		break;
			}
			return imageName;
		}


	}//GameContents
	
	public class Localize
	{
		public Localize()
		{
		}
		//string 파일에서 가져옴
		public static string GetLocalizeText(string key, params object[] intParams)
		{
			// Replaces each literal {i} placeholder with the ToString of argument i by plain
			// string replacement, so other braces in the text never throw the way string.Format
			// would. "{0} of {1}" with 3 and 5 becomes "3 of 5".
			string ret = Localization.Get(key);
			string intConvertString = string.Empty;
			
			for(int i=0; i<intParams.Length; i++)
			{
				intConvertString = "{" + i.ToString() + "}";
				ret = ret.Replace(intConvertString, intParams[i].ToString());
			}
			return ret;
		}
		
		/// <summary>
		/// Compares the name, ignoring case, against each Language value from Korean up to the
		/// value numbered 8, exclusive. An empty or unmatched name gives Language.None.
		/// </summary>
		public static Language GetLanguageEnum(string nationString)
		{
			if(string.IsNullOrEmpty(nationString))
			{
				return Language.None;
			}
			
			for(Language nation = Language.Korean; (int)nation < 8; nation++)
			{
				if(nationString.Equals(nation.ToString(), StringComparison.OrdinalIgnoreCase))
					return nation;
			}
			
			return Language.None;
		}
	}
	
	public class Text
	{
		public Text()
		{
		}
		/// <summary>
		/// One builder shared by every StringFormat call and cleared at the start of each. The
		/// result is copied out with ToString before returning.
		/// </summary>
		static StringBuilder _sbTemp = new System.Text.StringBuilder();
		
		public static bool IsContainForbiddenWords(string str)
		{
			return !TableForbiddenWords.IsContainForbiddenWords(str);
		}
		
		public static bool IsStringCheckToByte(ChatType type, string str)
		{
			// Only chat types numbered 1 to 7 have limits here. For those, the byte rule of the
			// overload below applies with that type's max and min from TableChatCharacterLimit;
			// any other type returns false.
			for(int checkType = 1; checkType < 8; checkType++)
			{
				if(checkType == (int)type)
				{
					return IsStringCheckToByte(str, TableChatCharacterLimit.GetInputCharacterMax(checkType), TableChatCharacterLimit.GetInputCharacterMin(checkType));
				}
			}
			return false;
		}
		/// <summary>
		/// Counts each UTF-16 char as its UTF-8 size capped at 2, so ASCII counts 1 and Hangul 2.
		/// "ab가" is 4 bytes and is accepted when minByte ≤ 4 ≤ maxByte.
		/// </summary>
		public static bool IsStringCheckToByte(string str, int maxByte, int minByte = 0)
		{
			int stringByte = 0;
			
			for (int i = 0; i < str.Length; i++)
			{
				string charString = str.Substring(i, 1);
				
				// 한 글자당 최대 2바이트로 계산한다
				stringByte += Math.Min(System.Text.Encoding.UTF8.GetByteCount(charString), 2);
			}
			
			// 입력 가능 바이트 체크
			if((maxByte < stringByte) || (minByte > stringByte))
			{
				return false;
			}
			
			return true;
		}
		
		//특정문자와 매칭되면 참
		public static bool IsRegexMatch(string str)
		{
			string match = @"";
			Regex regx = new Regex(match);
			// 유효성 검사
			return (string.IsNullOrEmpty(str) ? false : regx.IsMatch(str));
		}
		
		//문자열 byte 체크
		public static string CutStringInByte(string str, int cutByte)
		{
			// Uses the same capped byte count and returns the longest prefix that fits within
			// cutByte. "ab가나" with 5 gives "ab가", since adding 나 would make 6. An empty input
			// returns an empty string.
			string cutString = string.Empty;
			string reString = string.Empty;
			
			int stringByte = 0;
			
			for (int i = 0; i < str.Length; i++)
			{
				string charString = str.Substring(i, 1);
				cutString += charString;
				
				// 한 글자당 최대 2바이트로 계산한다
				stringByte += Math.Min(System.Text.Encoding.UTF8.GetByteCount(charString), 2);
				
				if (stringByte > cutByte)
				{
					reString = cutString.Substring(0, cutString.Length - 1);
					break;
				}
				else
				{
					reString = cutString;
				}
			}
			return reString;
		}
		
		//글자 수 제한에 따른 자동줄바꿈 함수
		public static string GetLineChange(int limitLength, string text)
		{
			// Runs only when text is longer than limitLength. Each time count reaches the limit,
			// it inserts "\n" into result at index i, while i keeps running over the original
			// length. Limit 3 on "abcdefg" gives "abc\ndefg".
			string result = text;
			int count = 0;
			if ( text.Length > limitLength )
			{
				for (int i = 0; i < text.Length; i++)
				{
					if (result[i].Equals(" "))
						continue;
					
					if (limitLength == count && i + 1 < text.Length)
					{
						result = result.Insert(i, "\n");
						count = 0;
					}
					
					count++;
				}
			}
			
			return result;
		}
		
		//서식이 있는 텍스트로 변경
		public static void SetLocalizeFormat(UILocalize uiLocal, string key, params object[] args)
		{
			// Fills the label from the localized format with however many arguments are given.
			// With no arguments nothing is appended and the label becomes empty. The object must
			// carry a UILabel.
			string format = Localization.Get (key);
			StringBuilder sb = new StringBuilder ();
			
			if (args.Length == 1) {
				sb.AppendFormat (format, args [0].ToString ());
			} else if (args.Length == 2) {
				sb.AppendFormat (format, args [0], args [1]);
			} else if (args.Length == 3) {
				sb.AppendFormat (format, args [0], args [1], args [2]);
			} else if (args.Length > 3) {
				sb.AppendFormat (format, args);
			}
			
			uiLocal.GetComponent<UILabel> ().text = sb.ToString ();
		}
		
		//문자열 관리
		public static string StringFormat(params string[] appendString)
		{
			// Each piece goes through Localization.Get before it is appended. No arguments give an
			// empty string.
			if (_sbTemp == null)
			{
				return string.Empty;
			}
			
			if (appendString.Length == 0)
			{
				return string.Empty;
			}
			
			_sbTemp.Remove( 0, _sbTemp.Length);
			
			for (int i = 0; i < appendString.Length; i++)
			{
				
				string localText = Localization.Get(appendString[i]);
				_sbTemp.Append(localText);
			}
			
			return _sbTemp.ToString();
		}
	}
	
	public class TimeChange
	{
		public TimeChange()
		{
		}
		public static int GetDateTimeNowSecond()
		{
			// Returns whole seconds from a fixed base time to the current local time. The base
			// time is parsed with the current culture, and the double is truncated when cast to
			// int.
			DateTime nowTime = DateTime.Now;
			DateTime basethime = DateTime.ParseExact("1970-01-01 09:00:00", "yyyy-MM-dd HH:mm:ss", null);
			TimeSpan timeDifference = nowTime - basethime;
			
			double totalSec = timeDifference.TotalSeconds;
			
			return (int)totalSec;
		}
	}

	public class NGUI
	{
		public NGUI()
		{
		}
		/// <summary>
		/// Writes hours and minutes as two-digit HH:MM, so 3725 seconds shows 01:02 and the seconds
		/// are dropped. The label is left untouched when _hour is false or the time is negative.
		/// </summary>
		public static void LabelTimer(int _time, UILabel _label, bool _hour)
		{
			if (_hour && _time >= 0)
			{
				string _string = "{0:D2}:{1:D2}";
				int cjh = (int)(_time/3600f);
				int cjm = (int)(_time%3600f/60);
				_label.text = string.Format(_string, cjh, cjm);
			}
		}

		/// <summary>
		/// Sets the visual state first and then isEnabled, so the button both looks and reacts as
		/// enabled or disabled. A null button is ignored.
		/// </summary>
		public static void SetButtonState(UIButton uibutton, bool isEnable)
		{
			if (uibutton == null)
				return;

			if (isEnable)
			{
				uibutton.SetState(UIButtonColor.State.Normal, true);
			}
			else
			{
				uibutton.SetState(UIButtonColor.State.Disabled, true);
			}

			uibutton.isEnabled = isEnable;
		}

		/// <summary>
		/// Enables only the sprite at enableIndex and disables the rest. An index outside the list
		/// disables them all.
		/// </summary>
		public static void SetTabSpriteState(ref List<UISprite> sprEnableBtnList, int enableIndex)
		{
			for (int i = 0; i < sprEnableBtnList.Count; i++)
			{
				if (i >= sprEnableBtnList.Count)
					break;
				
				if (i == enableIndex)
				{
					sprEnableBtnList[i].enabled = true;
				}
				else 
				{
					sprEnableBtnList[i].enabled = false;
				}
			}
		}
	}

	public class Path
	{
		public Path()
		{

		}

		/// <summary>
		/// Uses the number before the first underscore to pick one of ten folders of 100 creatures,
		/// so "215_x" maps to Creature/Creature02/. Numbers outside 1 to 1000 give an empty path,
		/// and a non-numeric prefix throws FormatException.
		/// </summary>
		public static string GetCreatureFolder(string prefabName)
		{
			string folderPath = string.Empty;

			string[] namePath = prefabName.Split('_');
			int tableNum = Convert.ToInt32(namePath[0]);

			if(tableNum >= 1 && tableNum <= 100)
				folderPath = "Creature/Creature00/";
			else if(tableNum >= 101 && tableNum <= 200)
				folderPath = "Creature/Creature01/";
			else if(tableNum >= 201 && tableNum <= 300)
				folderPath = "Creature/Creature02/";
			else if(tableNum >= 301 && tableNum <= 400)
				folderPath = "Creature/Creature03/";
			else if(tableNum >= 401 && tableNum <= 500)
				folderPath = "Creature/Creature04/";
			else if(tableNum >= 501 && tableNum <= 600)
				folderPath = "Creature/Creature05/";
			else if(tableNum >= 601 && tableNum <= 700)
				folderPath = "Creature/Creature06/";
			else if(tableNum >= 701 && tableNum <= 800)
				folderPath = "Creature/Creature07/";
			else if(tableNum >= 801 && tableNum <= 900)
				folderPath = "Creature/Creature08/";
			else if(tableNum >= 901 && tableNum <= 1000)
				folderPath = "Creature/Creature09/";

			return folderPath;
		}

		public static string GetObjectName(string objectName)
		{
			StringBuilder folderPath = new System.Text.StringBuilder("EffectUI/");
			folderPath.Append(objectName);

			return folderPath.ToString();
		}

		/// <summary>
		/// The heart and skill-gauge pickups always load from DungeonCommon/. Other objects follow
		/// the region type, defaulting to DungeonSingle/, and a replay dungeon overrides any of
		/// these with DungeonPvP/.
		/// </summary>
		public static string GetDungeonObjectFolder(string prefabName, RegionType regionType)
		{
			string folderPath = "DungeonSingle/";

			//리플레이 던전은 열전 던전 공용 사용.
			if ( prefabName.Contains ("obj_item_heart_01") || prefabName.Contains ("obj_item_skillgauge_01") )
			{
				folderPath = "DungeonCommon/";
			}
			else 
			{
				switch(regionType)
				{
				case RegionType.Hard:
				case RegionType.Hell:			 folderPath = "DungeonHard/";		break;
				case RegionType.BattleField:	 folderPath = "DungeonPvP/";		break;
				case RegionType.ChallengeTower: folderPath = "DungeonChallenge/";	break;
				case RegionType.ChallengeArena: folderPath = "DungeonChallenge/";	break;

					
				}
				//지하단 빨간색 뒤집기 타운 파이어같은 경우 열전용이 없고 싱글용 이미지를 사용해서 싱글을 강제로 넣는다.
				if ( GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon  )
				{
					folderPath = "DungeonPvP/";
				}

			}

			return folderPath;
		}

		/// <summary>
		/// Same region-to-folder rule as GetDungeonObjectFolder without the shared pickups, with
		/// the replay override applied last.
		/// </summary>
		public static string GetDungeonMapFolder(RegionType regionType)
		{
			string folderPath = "DungeonSingle/";
			
			switch(regionType)
			{
			case RegionType.Hard:
			case RegionType.Hell:			 folderPath = "DungeonHard/";		break;
			case RegionType.BattleField:	 folderPath = "DungeonPvP/";		break;
			case RegionType.ChallengeTower: folderPath = "DungeonChallenge/";	break;
			case RegionType.ChallengeArena: folderPath = "DungeonChallenge/";	break;
				
			}
			if ( GSingleton<StorageDungeon>.instance.dungeonProcessorType == DungeonProcessorType.ReplayDungeon  )
			{
				folderPath = "DungeonPvP/";
			}
			
			return folderPath;
		}

		/// <summary>
		/// Builds EffectNGUI/ followed by the language name and a slash. Korean is used when the
		/// configured language value is 0, so that default gives EffectNGUI/Korean/.
		/// </summary>
		public static string GetEffectNGUIPath()
		{
			StringBuilder folderPath = new StringBuilder();
			folderPath.Append ("EffectNGUI/");

			if (CreaturesConfig._language == 0)
			{
				folderPath.Append( Language.Korean.ToString() );
			}
			else
			{
				folderPath.Append( CreaturesConfig._language.ToString() );
			}
			folderPath.Append ("/");
			return folderPath.ToString();
		}

		/// <summary>
		/// Builds the language name, an underscore, the effect name and ".prefab", with the same
		/// Korean fallback. This matches the folder from GetEffectNGUIPath.
		/// </summary>
		public static string GetEffectNGUIPrefabName(string textEffectName)
		{
			StringBuilder folderPath = new StringBuilder();
			if (CreaturesConfig._language == 0)
			{
				folderPath.Append( Language.Korean.ToString() );
			}
			else
			{
				folderPath.Append( CreaturesConfig._language.ToString() );
			}
			folderPath.Append ("_");
			folderPath.Append (textEffectName);
			folderPath.Append (".prefab");
			return folderPath.ToString();
		}
	}//Path

	public class DFTime
	{
		/// <summary>
		/// The parameterless constructor reads the clock. The constructor taking seconds sets only
		/// sec and leaves day at 0.
		/// </summary>
		public DFTime()
		{
			SetTime(0);
		}
		
		public DFTime(long sec)
		{
			_sec = sec;
		}
		
		
		private long _sec;
		public long sec
		{
			set { _sec = value; }
			get { return _sec; }
		}
		
		private long _day;
		public long day
		{
			set { _day = value; }
			get { return _day; }
		}
		
		
		
		public void SetTime()
		{
			SetTime(0);
		}
		/// <summary>
		/// day becomes the date as a yyyyMMdd number. sec counts from the start of the month,
		/// including the day-of-month itself: the 15th at 10:30:05 gives 15 × 86400 + 36000 + 1800
		/// + 5 = 1333805, before addedSec is added.
		/// </summary>
		public void SetTime(long addedSec)
		{
			_day = Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
			
			_sec  = Convert.ToInt32(DateTime.Now.ToString("dd")) * 3600 * 24;
			_sec += Convert.ToInt32(DateTime.Now.ToString("HH")) * 3600;
			_sec += Convert.ToInt32(DateTime.Now.ToString("mm")) * 60;
			_sec += Convert.ToInt32(DateTime.Now.ToString("ss"));
			_sec += addedSec;
		}
		public static DFTime GetCurrentTime()
		{
			return new DFTime();
		}
		
		/// <summary>
		/// Splits a second count: 3725 gives hour 1, minute 2, second 5. Hours are not wrapped at
		/// 24.
		/// </summary>
		public static long GetHour(long sec)
		{
			// 시
			return sec / 3600;
		}
		
		public static long GetMin(long sec)
		{
			// 분
			return (sec % 3600) / 60;
		}
		
		public static long GetSec(long sec)
		{
			// 초
			return sec % 60;
		}
	}

	public static class MyMath
	{
		/// <summary>
		/// Swaps the two referenced values through a temporary.
		/// </summary>
		public static void Swap<T>(ref T lhs, ref T rhs)
		{
			T temp;
			temp = lhs;
			lhs = rhs;
			rhs = temp;
		}

		public static void SwapInt(ref int a, ref int b)
		{ 
			a = a ^ b;
			b = a ^ b;
			a = a ^ b;
		}
	}

	public static class Resolution
	{
		public static float _androidWidth = 480f;
		public static float _androidHeight = 800f;
		public static float _pixelsToUnits = 1f;
		/// <summary>
		/// _pixelRate is computed once when the class initializes, so assigning _pixelsToUnits
		/// afterwards does not change it.
		/// </summary>
		public static float _pixelRate = 1f / _pixelsToUnits;
		
		public static float GetPixelPerfect(float input)
		{			
			return input * _pixelRate;
		}
	}


	public static class Hierachy
	{
		//자식 컴포넌트를 찾는 함수
		public static T GetChildComponent<T>(Transform rootTransform, string hierachyName) where T : Component
		{
			if (string.IsNullOrEmpty(hierachyName))
			{
				LOG.DebugError("Err> hierachyName is Null or Empty : " + hierachyName);
				return null;
			}
			
			if (rootTransform != null)
			{
				// FindChild matches a direct child by name, and a slash-separated path reaches
				// deeper. An empty name, a null root or a missing child is logged and returns
				// null.
				Transform rootChild = rootTransform.FindChild(hierachyName);
				if (rootChild != null)
				{
					// Returns null without logging when the child exists but has no T component.
					return rootChild.GetComponent<T>();
				}
			}
			
			LOG.DebugError("Err> Can't find child Component : " + hierachyName);
			
			return null;
		}
		
		public static Transform GetChildTransform(Transform rootTransform, string hierachyName)
		{
			if (string.IsNullOrEmpty(hierachyName))
			{
				LOG.DebugError("Err> hierachyName is Null or Empty : " + hierachyName);
				return null;
			}
			
			if (rootTransform != null)
			{
				// Same lookup as GetChildComponent, returning the found Transform itself.
				Transform rootChild = rootTransform.FindChild(hierachyName);
				if (rootChild != null)
				{
					return rootChild;
				}
			}
			
			LOG.DebugError("Err> Can't find child Transform : " + hierachyName);
			
			return null;
		}
		
		public static GameObject GetChildGameObject(Transform rootTransform, string hierachyName)
		{
			if (string.IsNullOrEmpty(hierachyName))
			{
				LOG.DebugError("Err> hierachyName is Null or Empty : " + hierachyName);
				return null;
			}
			
			if (rootTransform != null)
			{
				// Same lookup as GetChildComponent, returning the found child's GameObject.
				Transform rootChild = rootTransform.FindChild(hierachyName);
				if (rootChild != null)
				{
					return rootChild.gameObject;
				}
			}
			
			LOG.DebugError("Err> Can't find child GameObject : " + hierachyName);
			
			return null;
		}
	} // Hierachy

	/// <summary>
	/// Tag that LOG.DebugColor shows in the editor. None leaves the tag out.
	/// </summary>
	public enum LogAuthor
	{
		None = -1,
		Save,
		UI,
		InGame,
		NetHandler,
	}

	/// <summary>
	/// Selects which Debug method LOG.SetLog calls.
	/// </summary>
	public enum LoggerType
	{
		Log,
		LogWarning,
		LogError,
	}
}//class Util
