/*
 * Holds one priced tariff with its delivery time, price, VAT and total, built from a service
 * Tariff. The DataContractSerializer turns it into XML bytes and back, writing the fields of this
 * [Serializable] type. Single items and arrays each have their own pair of methods, and a null
 * input to any of them returns null.
 */
using AlmeNo.DataService.MobileApplication;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace BelvaNex
{
	/// <summary>
	/// Тарифы полученные в результате расчёта стоимости, всегда имеют время, стоимость, ставку НДС и итоговую стоимость
	/// </summary>
	[Serializable]
	public class TariffInfo
	{
		public Guid Id;
		public string Name;
		public string DeliveryTime;

		public decimal Price;
		public decimal Vat;
		public decimal TotalPrice;

		public static TariffInfo FromTariff(Tariff tariff)
		{
			// Copies the six values straight across, with VAT mapping to Vat.
			return new TariffInfo { DeliveryTime = tariff.DeliveryTime, Id = tariff.ID, Name = tariff.Name, Price = tariff.Price, TotalPrice = tariff.TotalPrice, Vat = tariff.VAT };
		}

		public static byte[] Serialize(TariffInfo item)
		{
			if (item == null)
			{
				return null;
			}

			// Only Deserialize reads these bytes back, because it uses the same serializer type.
			var serializer = new DataContractSerializer(typeof(TariffInfo));
			using (var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, item);
				return stream.ToArray();
			}
		}

		public static TariffInfo Deserialize(byte[] dataBuf)
		{
			if (dataBuf == null)
			{
				return null;
			}

			var serializer = new DataContractSerializer(typeof(TariffInfo));
			using (var stream = new MemoryStream(dataBuf))
			{
				return (TariffInfo)serializer.ReadObject(stream);
			}
		}

		//	Массив

		/// <summary>
		/// Сериализатор массива
		/// </summary>
		public static byte[] SerializeArray(TariffInfo[] items)
		{
			if (items == null)
			{
				return null;
			}

			// The array serializer writes a different root element, so bytes from single items and
			// from arrays cannot be read by each other's deserializer.
			var serializer = new DataContractSerializer(typeof(TariffInfo[]));
			using (var stream = new MemoryStream())
			{
				serializer.WriteObject(stream, items);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Десериализатор массива
		/// </summary>
		public static TariffInfo[] DeserializeArray(byte[] dataBuf)
		{
			if (dataBuf == null)
			{
				return null;
			}

			var serializer = new DataContractSerializer(typeof(TariffInfo[]));
			using (var stream = new MemoryStream(dataBuf))
			{
				return (TariffInfo[])serializer.ReadObject(stream);
			}
		}
	}


}
