/*
 * Holds one component's exchange choice: target name and directory, extension, action text and the
 * selected ExchangeAction. Every field starts as an empty string or NoChanges, except the default
 * action text. SwitchState keeps a snapshot per ExchangeAction in _save, so switching back to an
 * action restores what was entered for it.
 */
using System.Collections.Generic;

namespace TalteVan.EPDM
{
	// Speichert die Werte des Aktionsselectors

	internal class EpdmExchangeData
	{

		// Konstruktor
		public EpdmExchangeData()
		{
			_fileExtension = "";
			_action = "keine Aktion";
			_uiid = "";
			_componentName = "";
			_componentDirectory = "";
			_exchangeComponentName = "";
			_exchangeComponentDirectory = "";
			_actionIndex = ExchangeAction.NoChanges;
			_actionPossible = ExchangeAction.NoChanges;
			_selectionString = "";
			_id = "";
			_parent = "";
			_save = new Dictionary<ExchangeAction, EpdmExchangeData>();
		}

		private string _fileExtension;
		public string FileExtension
		{
			get
			{
				return _fileExtension ;
			}
			set 
			{ 
				_fileExtension = value ;
			}
		}
		private string _action;
		public string Action
		{
			get
			{
				return _action;
			}
			set
			{
				_action = value;
			}
		}

		private string _uiid;
		public string Uiid
		{
			get
			{
				return _uiid;
			}
			set
			{
				_uiid = value;
			}
		}

		private string _componentName;
		public string ComponentName
		{
			get
			{
				return _componentName;
			}
			set
			{
				_componentName = value;
			}
		}

		private string _componentDirectory;
		public string ComponentDirectory
		{
			get
			{
				return _componentDirectory;
			}
			set
			{
				_componentDirectory = value;
			}
		}

		private string _exchangeComponentName;
		public string ExchangeComponentName
		{
			get
			{
				return _exchangeComponentName;
			}
			set
			{
				_exchangeComponentName = value;
			}
		}

		private string _exchangeComponentDirectory;
		public string ExchangeComponentDirectory
		{
			get
			{
				return _exchangeComponentDirectory;
			}
			set
			{
				_exchangeComponentDirectory = value;
			}
		}

		private ExchangeAction _actionIndex;
		public ExchangeAction ActionIndex
		{
			get
			{
				return _actionIndex;
			}
			set
			{
				_actionIndex = value;
			}
		}

		private string _selectionString;
		public string SelectionString
		{
			get
			{
				return _selectionString;
			}
			set
			{
				_selectionString = value;
			}
		}

		private string _id;
		public string Id
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}
		private string _parent;
		public string Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		private ExchangeAction _actionPossible;
		public ExchangeAction ActionPossible
		{
			get
			{
				return _actionPossible;
			}
			set
			{
				_actionPossible = value;
			}
		}

		/// <summary>
		/// Holds the per-action snapshots. Each one is a separate EpdmExchangeData that only
		/// carries the four fields SwitchState copies.
		/// </summary>
		private Dictionary<ExchangeAction, EpdmExchangeData> _save;

		/// <summary>
		/// Stores the current target directory, name, extension and action text under the current
		/// ActionIndex. It then makes index current and restores that action's snapshot if one
		/// exists. Returns true when values were restored and false when index has no snapshot, in
		/// which case the current values stay as they were.
		/// </summary>
		public bool SwitchState(ExchangeAction index)
		{
			EpdmExchangeData data;

			// Reuses the snapshot of the action being left, or creates one the first time that
			// action is left.
			if (_save.ContainsKey(ActionIndex))
			{
				data = _save[ActionIndex];
			}
			else
			{
				data = new EpdmExchangeData();
				_save.Add(ActionIndex, data);
			}

            var h = data;
			h.ExchangeComponentDirectory = ExchangeComponentDirectory;
			h.ExchangeComponentName = ExchangeComponentName;
			h.FileExtension = FileExtension;
			h.Action = Action;
            h = null;

			ActionIndex = index;

			// For example, going from NoChanges to X the first time returns false and keeps the
			// values. Going back to NoChanges then restores the values saved by that first call
			// and returns true.
			if (_save.ContainsKey(index))
			{
				EpdmExchangeData data2 = _save[index];

				ExchangeComponentDirectory = data2.ExchangeComponentDirectory;
				ExchangeComponentName = data2.ExchangeComponentName;
				FileExtension = data2.FileExtension;
				Action = data2.Action;

				data2 = null;

				return true;
			}

			return false;

		}

	}

}
