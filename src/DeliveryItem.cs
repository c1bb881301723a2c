/*
 * Holds one delivery record for the mobile client, covering sender, recipient, pickup, payment and
 * discount details, plus a local IsCheck flag that the list adapter toggles. Most properties carry
 * the ChangeDetection marker; IsCheck and the computed and local members do not. Records are built
 * from Delivery objects by copying same-named properties through reflection, can be cloned the
 * same way, and are turned into bytes and back with DataContractSerializer, singly or as arrays.
 * FilterField holds nothing until PrepareFilterField is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Linq;
using Android.Runtime;

using AlmeNo.DataService.MobileApplication;

namespace BelvaNex
{
    /// <summary>
    /// Delivery item.
    /// </summary>
    [Serializable]
    public class DeliveryItem
    {
        #region Attributes

		/// <summary>
		/// Change Detection.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
		public class ChangeDetectionAttribute : System.Attribute
		{
		}

        #endregion

        #region Control IDs

        [ChangeDetection]
        public Guid DeliveryID { get; set; }
		[ChangeDetection]
        public string DispatchNumber { get; set; }
		[ChangeDetection]
        public string DeliveryDirection { get; set; }
		[ChangeDetection]
        public string ServiceType { get; set; }
		[ChangeDetection]
        public string DeliveryType { get; set; }
		[ChangeDetection]
        public float PhysicalWeight { get; set; }
		[ChangeDetection]
        public string Comments { get; set; }
		[ChangeDetection]
        public string SenderAddress { get; set; }
		[ChangeDetection]
        public string SenderPhone { get; set; }
		[ChangeDetection]
        public string SenderContactPerson { get; set; }
		[ChangeDetection]
        public string SenderCompany { get; set; }
		[ChangeDetection]
        public string RecipientAddress { get; set; }
		[ChangeDetection]
        public string RecipientPhone { get; set; }
		[ChangeDetection]
        public string RecipientContactPerson { get; set; }
		[ChangeDetection]
        public string RecipientCompany { get; set; }
		[ChangeDetection]
        public string CustomerName { get; set; }
		[ChangeDetection]
        public string BarCode { get; set; }
		[ChangeDetection]
        public DateTime? PickupDate { get; set; }
		[ChangeDetection]
        public string PickupTime { get; set; }
		[ChangeDetection]
        public DateTime? SenderDateTime { get; set; }
		[ChangeDetection]
        public string RecipientCompanyName { get; set; }
		[ChangeDetection]
        public string RecipientFullName { get; set; }
		[ChangeDetection]
        public string RecipientPosition { get; set; }
		[ChangeDetection]
        public DateTime? RecipientDateTime { get; set; }

		[ChangeDetection]
		public string SenderStreet { get; set; }
		[ChangeDetection]
		public string SenderBuildingNumber { get; set; }
		[ChangeDetection]
		public string SenderAppartmentNumber { get; set; }
		[ChangeDetection]
		public string RecipientStreet { get; set; }
		[ChangeDetection]
		public string RecipientBuildingNumber { get; set; }
		[ChangeDetection]
		public string RecipientAppartmentNumber { get; set; }

		[ChangeDetection]
		public string CustomerStatus { get; set; }
		[ChangeDetection]
		public string PaymentType { get; set; }
		[ChangeDetection]
		public string CustomerPhone { get; set; }
		[ChangeDetection]
		public string NotifycationName { get; set; }

		[ChangeDetection]
		public DateTime? DeadlineReportDate { get; set; }

		/// <summary>
		/// Local selection flag written by the list adapter when the check image is released.
		/// RemapFromDelivery fills it only if Delivery has a property of the same name.
		/// </summary>
		public bool IsCheck { get; set; }

		#endregion

		#region Read-only Properties

		/// <summary>
		/// True when the timestamps that the direction requires are set: SenderDateTime for a
		/// pickup, RecipientDateTime for a delivery, and both for pickup-and-delivery. The Helper
		/// checks run in that order, so the first match wins, and a direction none of them accepts
		/// yields false.
		/// </summary>
		public bool IsSaved
		{
			get
			{
				if (Helper.IsPickuped (this.DeliveryDirection))
				{
					return this.SenderDateTime != null;
				}
				else if (Helper.IsDelivered (this.DeliveryDirection))
				{
					return this.RecipientDateTime != null;
				}
				else if (Helper.IsPickupedAndDelivered (this.DeliveryDirection))
				{
					return this.SenderDateTime != null && this.RecipientDateTime != null;
				}
				else
				{
					return false;
				}
			}
		}

		#endregion

		#region Service Data

		[ChangeDetection]
		public decimal Discount { get; set; }
		[ChangeDetection]
		public decimal SpecialOfferDiscount { get; set; }

		#endregion

		#region Local Data

		/// <summary>
		/// Joins seven text fields with single spaces, and null fields format as empty. Example:
		/// DispatchNumber "A1", BarCode "B2" and the rest null give "A1 B2" followed by five
		/// spaces.
		/// </summary>
		public void PrepareFilterField()
		{
			try
			{
				this.FilterField = string.Format ("{0} {1} {2} {3} {4} {5} {6}", 
					this.DispatchNumber, this.BarCode, this.Comments,
					this.SenderAddress, this.SenderCompany,
					this.RecipientAddress, this.RecipientCompany);
			}
			catch
			{
				// A formatting failure leaves an empty filter rather than the previous value.
				this.FilterField = string.Empty;
			}
		}

		/// <summary>
		/// Stays null until PrepareFilterField runs. Only this class and subclasses can set it.
		/// </summary>
		public string FilterField { get; protected set; }

		public bool IsDeliveryDataEditing { get; protected set; }

		#endregion

		#region Serialize

		/// <summary>
		/// Null in gives null out. The bytes are the serializer's XML for a single DeliveryItem and
		/// are read back by Deserialize.
		/// </summary>
		public static byte[] Serialize(DeliveryItem item)
		{
			if (item == null)
				return null;

			var serializer = new DataContractSerializer(typeof(DeliveryItem));
			using(var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, item);
				return stream.ToArray();
			}
		}

		public static DeliveryItem Deserialize(byte[] dataBuf)
		{
			if (dataBuf == null)
				return null;

			var serializer = new DataContractSerializer (typeof(DeliveryItem));
			using (var stream = new MemoryStream (dataBuf)) 
			{
				return (DeliveryItem)serializer.ReadObject (stream);
			}
		}

		/// <summary>
		/// Uses DeliveryItem[] as the root type, so array bytes must go through DeserializeArray,
		/// and single-item bytes through Deserialize.
		/// </summary>
		public static byte[] SerializeArray(DeliveryItem[] items)
		{
			if (items == null)
				return null;

			var serializer = new DataContractSerializer(typeof(DeliveryItem[]));
			using(var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, items);
				return stream.ToArray();
			}
		}

		public static DeliveryItem[] DeserializeArray(byte[] dataBuf)
		{
			if (dataBuf == null)
				return null;

			var serializer = new DataContractSerializer (typeof(DeliveryItem[]));
			using (var stream = new MemoryStream (dataBuf)) 
			{
				return (DeliveryItem[])serializer.ReadObject (stream);
			}
		}

		#endregion

		#region Mapping

		/// <summary>
		/// Preserve tells the Xamarin linker to keep this member. For each public property of
		/// Delivery, the method sets the DeliveryItem property of the same name, and names without
		/// a match are skipped. Value types must be assignable, and a name matching a read-only
		/// property such as IsSaved makes SetValue throw.
		/// </summary>
		[Preserve]
		public static DeliveryItem RemapFromDelivery(Delivery item)
		{
			DeliveryItem result = new DeliveryItem ();

			PropertyInfo[] propertyInfos = typeof(Delivery).GetProperties ();
			foreach(var p in propertyInfos)
			{
				PropertyInfo itemPropertyInfo = typeof(DeliveryItem).GetProperty (p.Name);
				if (itemPropertyInfo != null) 
				{
					itemPropertyInfo.SetValue (result, p.GetValue (item));
				}
			}

			return result;
		}

		[Preserve]
		public static DeliveryItem[] RemapFromDeliveryArray(Delivery[] items)
		{
			// A null input returns an empty array. An exception from any single element, including
			// a null element, discards every result and also returns an empty array.
			try
			{
				if (items != null) 
				{
					DeliveryItem[] result = new DeliveryItem[items.Length];

					int index = 0;
					// The index is advanced by hand so results keep the input order.
					foreach (var i in items) 
					{
						result [index] = RemapFromDelivery (i);
						index++;
					}

					return result;
				}

				return new DeliveryItem[0];
			}
			catch (Exception)
			{
				return new DeliveryItem[0];
			}
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Copies every public property that has a setter, so IsSaved is skipped and recomputed
		/// from the copied dates. Values are assigned as they are, so reference-typed values are
		/// shared between original and clone. The item must not be null, because GetValue throws on
		/// a null target.
		/// </summary>
		public static DeliveryItem Clone(DeliveryItem item)
		{
			DeliveryItem result = new DeliveryItem();

			PropertyInfo[] propertyInfos = typeof(DeliveryItem).GetProperties();
			foreach (var p in propertyInfos) 
			{
				PropertyInfo itemPropertyInfo = typeof(DeliveryItem).GetProperty(p.Name);
				if (itemPropertyInfo != null && p.CanWrite) {
					itemPropertyInfo.SetValue(result, p.GetValue(item));
				}
			}

			return result;
		}

		/// <summary>
		/// Clones each element in order into a new list; a null collection throws.
		/// </summary>
		public static List<DeliveryItem> Clone(ICollection<DeliveryItem> items)
		{
			return items.Select(Clone).ToList();
		}

		#endregion
    }
}
