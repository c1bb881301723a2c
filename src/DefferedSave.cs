/*
 * Queues delivery saves in groups until a sender confirms them. AppendSave adds a group with a
 * fresh Id in the Delayed state. SerializeToByteArray produces UTF-8 JSON of this object,
 * including Groups, and then marks every group Saving. CleanupSave reads back a JSON array of
 * group Ids, drops those groups and raises CacheCleanup with the delivery ids of the dropped
 * groups that were Saving. GetDeliveryState reports where a delivery id currently stands.
 * _groupLock guards the list inside these methods, while the Groups getter exposes it unguarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Android.Text;
using System.Text;

namespace BelvaNex
{
	public class DefferedSave
	{
		public enum DeliveryState : byte
		{
			NotSaving = 0,
			Delayed,
			Saving,
			NotFound,
		}
		
		public enum SaveState : int
		{
			Unknown = 0,
			Pickuped,
			Delivered
		}
		
		/// <summary>
		/// The identifiers are copied into a new list, so later changes to the source sequence do
		/// not affect the event data.
		/// </summary>
		public class CacheCleanupEventArgs
		{
			readonly List<string> _identifiers;
			
			public CacheCleanupEventArgs (IEnumerable<string> identifiers)
			{
				_identifiers = new List<string> ();
				_identifiers.AddRange (identifiers);
			}
			
			public List<string> Identifiers {
				get {
					return _identifiers;
				}
			}
		}
		
		/// <summary>
		/// One batch of delivery ids that share the same form values. Delayed and Saving start
		/// false and change only through SetSaveState and SetDelayedState, each of which sets one
		/// flag and clears the other.
		/// </summary>
		public class DeliveryItemGroupSave
		{
			List<string> _deliveryIdentifiers;
			
			private DateTime? _senderDate;
			private DateTime? _senderTime;
			private string _recipientCompanyName;
			private string _recipientFullName;
			private string _recipientPosition;
			private DateTime? _recipientDate;
			private DateTime? _recipientTime;
			private string _reason;
			private string _comment;
			private SaveState _saveState;
			
			private bool _delayed;
			private bool _saving;
			private string _id;

			public DeliveryItemGroupSave ()
			{
				// The Id is a new GUID string. CleanupSave matches confirmed groups against it.
				_id = Guid.NewGuid ().ToString ();
				_deliveryIdentifiers = new List<string>();
				_senderDate = null;
				_senderTime = null;
				_recipientCompanyName = null;
				_recipientFullName = null;
				_recipientPosition = null;
				_recipientDate = null;
				_recipientTime = null;
				_reason = null;
				_comment = null;
				_delayed = false;
				_saving = false;
			}
			
			public List<string> DeliveryIdentifiers {
				get {
					return _deliveryIdentifiers;
				}
			}
			
			public DateTime? SenderDate 
    		{
        		get { return _senderDate; }

        		set
        		{
            		_senderDate = value;
        		}
    		}
			
			public DateTime? SenderTime 
    		{
        		get { return _senderTime; }

        		set
        		{
            		_senderTime = value;
        		}
    		}
			
			public string RecipientCompanyName 
    		{
        		get { return _recipientCompanyName; }

        		set
        		{
            		_recipientCompanyName = value;
        		}
    		}
			
			public string RecipientFullName 
    		{
        		get { return _recipientFullName; }

        		set
        		{
            		_recipientFullName = value;
        		}
    		}
			
			public string RecipientPosition 
    		{
        		get { return _recipientPosition; }

        		set
        		{
            		_recipientPosition = value;
        		}
    		}
			
			public DateTime? RecipientDate 
    		{
        		get { return _recipientDate; }

        		set
        		{
            		_recipientDate = value;
        		}
    		}
			
			public DateTime? RecipientTime 
    		{
        		get { return _recipientTime; }

        		set
        		{
            		_recipientTime = value;
        		}
    		}
			
			public string Reason 
    		{
        		get { return _reason; }

        		set
        		{
                    _reason = value;
        		}
    		}
			
			public string Comment
    		{
        		get { return _comment; }

        		set
        		{
            		_comment = value;
        		}
    		}
			
			public bool Delayed {
				get {
					return _delayed;
				}
			}
			
			public bool Saving {
				get {
					return _saving;
				}
			}
			
			public SaveState SaveState
			{
				get 
				{
					return _saveState;
				}
				set 
				{
					_saveState = value;
				}
			}
			
			public string Id {
				get {
					return _id;
				}
			}
			
			public void SetSaveState ()
			{
			    _delayed = false;
				_saving = true;
			}
			
			public void SetDelayedState ()
			{
				_saving = false;
				_delayed = true;
			}
		}
		
		List<DeliveryItemGroupSave> _groups;
		
		public DefferedSave ()
		{
			_groups = new List<DeliveryItemGroupSave>();
		}
		
		public List<DeliveryItemGroupSave> Groups {
			get {
				return _groups;
			}
		}
		
		/// <summary>
		/// The lookup takes the first group, in insertion order, that lists the id, so a delivery
		/// queued in several groups reports the oldest one. Delayed is checked before Saving.
		/// </summary>
		public DeliveryState GetDeliveryState (string deliveryId)
		{
			lock (_groupLock) {
				var query = _groups
					               .Where (itemGroup => itemGroup.DeliveryIdentifiers.Contains (deliveryId));
				
				var result = query.FirstOrDefault ();
				if (result == null) {
					return DeliveryState.NotFound;
				}
				
				if (result.Delayed) {
					return DeliveryState.Delayed;
				}
				else if (result.Saving) {
					return DeliveryState.Saving;
				}
				else {
					return DeliveryState.NotSaving;
				}
			}
		}
		
		public event EventHandler<CacheCleanupEventArgs> CacheCleanup;
		
		/// <summary>
		/// Field initializers run before the constructor, so the lock exists before any method can
		/// use it.
		/// </summary>
		object _groupLock = new object ();
		
		public void AppendSave (string[] identifiers, SaveState state, DateTime? senderDate, DateTime? senderTime, string recipientCompanyName, 
			string recipientFullName, string recipientPosition, DateTime? recipientDate, DateTime? recipientTime, string reason, string comment)
		{
			// A null array throws at Any. An empty array adds nothing. Ids already queued in
			// another group are not checked, so duplicates across groups are allowed.
			if (!identifiers.Any ()) {
				return;
			}
			var group = new DeliveryItemGroupSave();
			group.DeliveryIdentifiers.AddRange (identifiers);
			group.SenderDate = senderDate;
			group.SenderTime = senderTime;
			group.RecipientCompanyName = recipientCompanyName;
			group.RecipientFullName = recipientFullName;
			group.RecipientPosition = recipientPosition;
			group.RecipientDate = recipientDate;
			group.RecipientTime = recipientTime;
			group.Reason = reason;
			group.Comment = comment;
			group.SaveState = state;
			
			// Every new group starts Delayed. The group is built outside the lock, and only the
			// Add is guarded.
			group.SetDelayedState ();
			
			lock (_groupLock) {
				_groups.Add (group);
			}
		}
		
		protected virtual void OnCacheCleanup (CacheCleanupEventArgs e)
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot leave it null.
			EventHandler<CacheCleanupEventArgs> handler = CacheCleanup;
			if (handler != null) {
				handler (this, e);
			}
		}
		
		public void CleanupSave (byte[] savedGroupsData)
		{
			if (savedGroupsData == null) {
				return;
			}
			
			// The payload is expected to be UTF-8 JSON listing group Ids, such as ["id1","id2"].
			var savedGroupsDataText = Encoding.UTF8.GetString (savedGroupsData);
			
			var idList = JsonConvert.DeserializeObject<string[]> (savedGroupsDataText);
			
			var removedDeliveries = new List<string>();
			
			lock (_groupLock) {
				// Only groups already marked Saving contribute delivery ids to the event. The
				// RemoveAll below drops every listed group, so a listed Delayed group disappears
				// unreported. For example, with A (Saving, d1, d2) and B (Delayed, d3) both
				// listed, both are removed and the event carries d1 and d2.
				foreach (var group in _groups) {
					if (group.Saving) {
						if (idList.Contains (group.Id)) {
							removedDeliveries.AddRange (group.DeliveryIdentifiers);
						}
					}
				}
				
				_groups.RemoveAll (s => idList.Contains (s.Id));
			}
			
			// The event is raised outside the lock, even when no deliveries were collected.
			OnCacheCleanup (new CacheCleanupEventArgs (removedDeliveries));
		}
		
		public byte[] SerializeToByteArray ()
		{
			string jsonString;
			
			lock (_groupLock) {
				// Serializing and then marking happen under one lock. Because AppendSave also
				// takes the lock to add, no group can be marked Saving without appearing in the
				// returned JSON. The JSON records each group's flags as they were before this
				// call.
				jsonString = JsonConvert.SerializeObject (this, Formatting.None);
				// Groups that are already Saving are included again, so every call resends all
				// groups still held until CleanupSave removes them.
				foreach (var group in _groups) {
					group.SetSaveState ();
				}
			}
			
			return Encoding.UTF8.GetBytes (jsonString);
		}
	}
}
