/*
 * Base for list cells that each show one data record. SetSimpleInfo initializes the cell on first
 * use, which maps child objects by key into the composition dictionary and wires the cell's own
 * button. It then stores the data and hands it to the subclass's OnSetSimpleInfo. Subclasses fetch
 * their widgets by key through GetPart, and the static current tracks the last clicked cell.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Creatures
{
	public abstract
	class SimpleInfoBase : MonoBehaviour
	{
		/// <summary>
		/// Shared by all cells; only SetCurrent writes it.
		/// </summary>
		protected static SimpleInfoBase _current = null;
		
		public static SimpleInfoBase current 
		{
			get { return _current; } 
		}
		
		protected Dictionary<int, GameObject> composition
		{
			get { return _composition; }
		}

		public DataStructBase infoData 
		{
			get { return _infoData; }
		}
		
		private Dictionary<int, GameObject> _composition = new Dictionary<int, GameObject>();
		private DataStructBase	_infoData	= null;
		private bool			_isInitialize = false;
		
		protected int			_userId = -1;

		public int userId
		{
			get { return _userId; }
		}
		
		protected GameObject	_background	= null;
		protected UIButton		_infoFuncButton = null;

		public virtual void Initialize ()
		{
			this._isInitialize = true;
			this._composition = UI.GetUIChildList<GameObject>(this.gameObject);
			
			if (this._composition.ContainsKey(0))
			{
				this._background = this._composition[0];
			}

			this._infoFuncButton = this.GetComponent<UIButton>();

			if (null != this._infoFuncButton)
			{
				this._infoFuncButton.onClick.Clear();
				EventDelegate.Add(this._infoFuncButton.onClick, SetCurrent);
			}

			this.OnInitialize();
		}

		protected abstract void OnInitialize();
		
		/// <summary>
		/// The enum's underlying value is the key, so a member declared as 13 reads entry 13.
		/// </summary>
		protected T GetPart<T> (System.Enum partEnum) where T : Object
		{
			return GetPart<T> (System.Convert.ToInt32(partEnum));
		}
		
		/// <summary>
		/// GameObject parts come back as stored, and other types use GetComponent, giving null when
		/// the component is absent. A missing key throws.
		/// </summary>
		protected T GetPart<T> (int partIndex) where T : Object
		{
			T target = null;
			
			if ((typeof(T) == typeof(GameObject)))
			{	
				target = this._composition[partIndex] as T;
			}
			else
			{
				target = this._composition[partIndex].GetComponent(typeof(T)) as T;
			}
			
			return target;
		}

		public virtual void SetSimpleInfoFuncUnit (EventDelegate del)
		{
			if (null == this._infoFuncButton)
			{
				return;
			}	

			// SetCurrent is added before the caller's delegate, so current already points at this
			// cell when that delegate runs.
			this._infoFuncButton.onClick.Clear();

			if (null == del)
			{
				EventDelegate.Add(this._infoFuncButton.onClick, SetCurrent);
			}
			else
			{
				EventDelegate.Add(this._infoFuncButton.onClick, SetCurrent);
				EventDelegate.Add(this._infoFuncButton.onClick, del);
			}
		}

		public virtual void SetSimpleInfoFuncUnit (EventDelegate.Callback func)
		{
			if (null == this._infoFuncButton)
			{
				return;
			}
			
			this._infoFuncButton.onClick.Clear();			
			
			if (null == func)
			{
				EventDelegate.Add(this._infoFuncButton.onClick, SetCurrent);
			}
			else
			{
				EventDelegate.Add(this._infoFuncButton.onClick, SetCurrent);
				EventDelegate.Add(this._infoFuncButton.onClick, func);
			}
		}
		
		public virtual void SetSimpleInfo (DataStructBase data )
		{
			if (false == this._isInitialize)
			{
				this.Initialize();
			}

			this._infoData = data;
			this.OnSetSimpleInfo(data);
		}

		protected abstract void OnSetSimpleInfo(DataStructBase data);

		/// <summary>
		/// Re-runs binding with the stored data; before any SetSimpleInfo, this passes null to the
		/// subclass.
		/// </summary>
		public void RefreshSimpleInfo ()
		{
			this.OnSetSimpleInfo(this._infoData);
		}

		public virtual void SetCurrent ()
		{
			_current = this;
		}
	}
};
