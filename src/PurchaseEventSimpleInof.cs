/*
 * Holds a banner URL and event type for one event entry and shows that banner. The info view
 * caches its texture widget and keeps the event type for its callers. It then loads the URL's
 * image into the texture, or hides the texture when the URL is null or empty.
 */
using UnityEngine;

namespace Creatures
{
	public class PurchaseEventSimpleData : DataStructBase
	{
		public PurchaseEventType _eventTyp;
		public string _remoteUrl = string.Empty;

		public PurchaseEventSimpleData(string url, PurchaseEventType eventtype)
		{
			_remoteUrl = url;
			_eventTyp = eventtype;
		}
	}

	public class PurchaseEventSimpleInfo : SimpleInfoBase
	{
		enum Parts
		{
			Label_ItemInfo		=1,
			Texture_ItemBg		=2,
		}

		UITexture _uiTexureBanner = null;
	
		PurchaseEventType _eventType;

		/// <summary>
		/// Read-only access, so owners can read the banner texture and event type after setup.
		/// </summary>
		public UITexture uiTexureBanner {get {return this._uiTexureBanner;}}
		public PurchaseEventType eventType {get {return _eventType;}}

		protected override void OnInitialize ()
		{
			_uiTexureBanner=GetPart< UITexture >(Parts.Texture_ItemBg); 
		}
		
		protected override void OnSetSimpleInfo (DataStructBase data)
		{
			PurchaseEventSimpleData simpledata = (PurchaseEventSimpleData)data;

			_eventType = simpledata._eventTyp;

			bool useEvet = true;
			if( string.IsNullOrEmpty(simpledata._remoteUrl) )
			{
				useEvet = false;
			}
			
			if( useEvet == true )
			{
				_uiTexureBanner.gameObject.SetActive(true);
				// The event type's name is passed to the downloader together with the URL and the
				// target texture.
				MonoSingleton<UrlDownloader>.instance.LoadTextureByUrl(simpledata._eventTyp.ToString(), simpledata._remoteUrl, _uiTexureBanner);
			}
			else
			{
				_uiTexureBanner.gameObject.SetActive(false);
			}

		}
	}
}
