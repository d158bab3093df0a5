/*
 * Formats ints with comma thousands separators whatever the culture, and parses an enum from its
 * exact name through a generic wrapper.
 */
using System;
using System.Globalization;

namespace Assets.Scripts.Util
{
	public static class FMUtil
	{
		/// <summary>
		/// 천 단위 쉼표: 1500 은 "1,500".
		/// </summary>
		public static string FormatComma(int value)
		{
			return value.ToString("#,##0", CultureInfo.InvariantCulture);
		}
	}

	public static class EnumUtil<T>
	{
		public static T Parse(string value)
		{
			return (T)Enum.Parse(typeof(T), value);
		}
	}
}
