/*
 * Holds sort settings for one range and keeps up to five of them in a cache, oldest first. The
 * settings are the range's bounds and local address text, row or column orientation, a descending
 * flag, an opaque tag and an ordered list of sort keys. LoadRange fills the address that Find
 * later matches on, and entries dropped from the cache are Reset.
 */
using System;
using System.Collections.Generic;
using SpreadsheetGear;

    internal class SortDefinition
    {
		private object _tag;
		private SortOrientation _orientation;
		private List<SortKey> _keys;
		private Range2 _bounds;
		/// <summary>
		/// Set only by LoadRange and cleared by Reset; GetName returns it and the cache compares it
		/// when looking a definition up.
		/// </summary>
		private string _cachedRangeAddressLocal;
		private bool _descending;

        public SortDefinition()
        {
			_orientation = SortOrientation.Rows;
			_keys = new List<SortKey>();
			_descending = false;
			_bounds = default(Range2);
			_cachedRangeAddressLocal = null;
        }

		/// <summary>
		/// The range is loaded before the other fields are set, and firstKey is stored as given
		/// rather than copied.
		/// </summary>
		public static SortDefinition Create(IRange r, SortOrientation orientation, bool descending, SortKey firstKey)
		{
			SortDefinition state = new SortDefinition();
			state.LoadRange(r);
			state._orientation = orientation;
			state._descending = descending;
			state._keys.Add(firstKey);
			return state;
		}

		public bool GetDescending()
        {
			return _descending;
		}

		public void SetDescending(bool value)
        {
			_descending = value;
		}

		/// <summary>
		/// Returns the live list, so callers that add or remove keys change this definition
		/// directly.
		/// </summary>
		public List<SortKey> GetKeys()
        {
			return _keys;
		}

		public SortOrientation GetOrientation()
        {
			return _orientation;
		}

		public void SetOrientation(SortOrientation value)
        {
			_orientation = value;
		}

		public Range2 GetBounds()
        {
			return _bounds;
		}

		public string GetName()
        {
			return _cachedRangeAddressLocal;
		}

		public object GetTag()
        {
			return _tag;
		}

		public void SetTag(object value)
        {
			_tag = value;
		}

		/// <summary>
		/// Unlike InsertKey, this gives the new key the lowest column index no other key uses.
		/// </summary>
		public SortKey AddKey()
        {
            SortKey newKey = CreateDefaultKey();

            newKey.Key = GetNewColumnIndex();

            this._keys.Add(newKey);

            return newKey;
        }
        
        /// <summary>
        /// Builds a new SortKey from each entry's Key, Order and DataOption, in the same order, so
        /// edits to the copy do not reach these keys.
        /// </summary>
        public List<SortKey> CloneKeys()
        {
            List<SortKey> copy = new List<SortKey>(_keys.Count);

            for (int i = 0; i < _keys.Count; i++)
            {
                SortKey keyToCopyFrom = _keys[i];

                SortKey newKey = new SortKey(keyToCopyFrom.Key, keyToCopyFrom.Order, keyToCopyFrom.DataOption);

                copy.Add(newKey);
            }
            return copy;
        }

        public SortKey CreateDefaultKey()
        {
            return new SortKey(0, SpreadsheetGear.SortOrder.Ascending, SortDataOption.Normal);
        }
        
        /// <summary>
        /// Leaves the key list null, so AddKey, InsertKey and CloneKeys need a definition that has
        /// not been reset; the cache resets only the entries it evicts. The bounds are not cleared.
        /// </summary>
        public void Reset()
        {
            _keys.Clear();
			_keys.TrimExcess();
            _keys = null;

			_tag = null;
            _cachedRangeAddressLocal = null;
        }
        
        /// <summary>
        /// The new key always has index 0, even if another key already uses it. The index must be
        /// from 0 to Count, or List.Insert throws.
        /// </summary>
        public SortKey InsertKey(int index)
        {
            SortKey newKey = CreateDefaultKey();
            
            this._keys.Insert(index, newKey);

            return newKey;
        }
        
        public void LoadRange(IRange r)
        {
            _bounds = HyperlinkLookup.GetCachedRange(r);

            _cachedRangeAddressLocal = HyperlinkLookup.GetCachedLocalAddress(r);
        }

		/// <summary>
		/// Counts up from 0 to the first unused value: with keys 0, 1 and 3 it returns 2, and with
		/// no keys it returns 0.
		/// </summary>
		private int GetNewColumnIndex()
		{
			int currentIndex = 0;
			while (ColumnIndexAlreadyInUse(currentIndex))
			{
				currentIndex++;
			}
			return currentIndex;
		}

		private bool ColumnIndexAlreadyInUse(int index)
		{
			for (int i = 0; i < this._keys.Count; i++)
			{
				if (this._keys[i].Key == index) return true;
			}
			return false;
		}
	}

	internal class SortDefinitionCache
	{
		#region Fields
		private System.Collections.Generic.LinkedList<SortDefinition> _cache;
		private const int MaxCachedItems = 5;
		private PanelContext _context;
		#endregion

		#region Declaration
		public SortDefinitionCache(PanelContext context)
		{
			_context = context;
			_cache = new System.Collections.Generic.LinkedList<SortDefinition>();
		}
		#endregion

		#region Public methods

		#region CacheSortStateOptions
		/// <summary>
		/// Adds the definition to the cache; it can be retrieved again with Find
		/// by its range address.
		/// </summary>
		public void Push(SortDefinition state)
		{
            // SortDefinition does not override Equals, so only the same instance is skipped; a
            // second instance with the same address is still added.
            if (!_cache.Contains(state))
            {
                _cache.AddLast(state);

                this.ManageCacheSize();

                this.DebugOutputCache();
            }
		}
		#endregion
		
		#region GetSortStateOptions
		/// <summary>
		/// Returns the most recently cached definition whose range address matches,
		/// or null if there is none.
		/// </summary>
		public SortDefinition Find(string rangeAddressLocal)
		{
            // Walks from the newest entry backwards, so among entries with the same address the
            // last pushed wins.
            for (LinkedListNode<SortDefinition> i = _cache.Last; i != null; i = i.Previous)
            {
                SortDefinition obj = i.Value;
                // The comparison is ordinal, and a null address matches a definition whose range
                // was never loaded.
                if (string.Equals(obj.GetName(), rangeAddressLocal))
                {
                    return obj;
                }
            }
			return null;
		}
		#endregion

		#endregion

		#region Private methods


		/// <summary>
		/// Evicts from the front, the oldest push: pushing a sixth definition resets and drops the
		/// first.
		/// </summary>
		private void ManageCacheSize()
		{
			while (_cache.Count > MaxCachedItems)
			{
				_cache.First.Value.Reset();
				_cache.RemoveFirst();
			}
		}

		/// <summary>
		/// Calls to this method are removed in builds that do not define DEBUG.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private void DebugOutputCache()
		{
		}
		#endregion

	}
