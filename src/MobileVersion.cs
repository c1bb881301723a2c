using System;

namespace BelvaNex
{
	/// <summary>
	/// Version data packed as "code;major.minor" in a UTF-16 byte array.
	/// </summary>
	public class MobileVersion
	{
		readonly string _manifestData;
		readonly int _code;
		readonly string _name;
		readonly int _majorVersion;
		readonly int _minorVersion;
		public MobileVersion (byte[] data){
			// The bytes must be UTF-16 little-endian; ToArray returns them in the same encoding.
			_manifestData = System.Text.Encoding.Unicode.GetString (data);
			var buf = _manifestData.Split(';');
			// Throws if the text lacks a ';' or a numeric code, or if the name lacks a dotted
			// "major.minor" pair.
			_code = Convert.ToInt32 (buf [0]);
			_name = buf [1];
			var v = _name.Split ('.');
			_majorVersion = Convert.ToInt32 (v [0]);
			_minorVersion = Convert.ToInt32 (v [1]);
		}

		/// <summary>
		/// Внутренний номер версии
		/// </summary>
		/// <value>Номер версии.</value>
		public int Code{get{return _code;}}

		/// <summary>
		/// Версия в виде строки
		/// </summary>
		/// <value>The user version.</value>
		public string UserVersion{get{return _name;}}

		/// <summary>
		/// Мажорная часть номера
		/// </summary>
		/// <value>The major version.</value>
		public int MajorVersion{get{return _majorVersion;}}

		/// <summary>
		/// Минорная часть номера
		/// </summary>
		/// <value>The minor version.</value>
		public int MinorVersion{ get{ return _minorVersion;}}

		/// <summary>
		/// Свериализует в виде массива байтов
		/// </summary>
		/// <returns>The array.</returns>
		public byte[] ToArray(){
			return System.Text.Encoding.Unicode.GetBytes(_manifestData);
		}
	}

}
