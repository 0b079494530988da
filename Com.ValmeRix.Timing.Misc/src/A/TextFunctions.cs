/*
 * Supplies string helpers for formatting, random text, padding, wrapping, pluralizing, truncation,
 * ordinals, ROT13, byte sizes, CSV parsing and text bars, plus an HTML text wrapper and a
 * query-string builder. The Format overloads send a non-empty argument list through PrepareFormat.
 * PrepareFormat resets the thread-static placeholderIndex, which NumberPlaceholder then raises
 * once per token, so numbering restarts on every formatting call. IndentWrapped wraps with
 * WrapText, which tokenizes through SplitKeepDelimiters, before indenting, and the two-argument
 * JoinValues and JoinNonEmpty overloads share JoinCore. QueryString keeps its pairs in a Hashtable
 * when UseEncoding is off and appends them straight to its query text when it is on; Url rebuilds
 * that text from the Hashtable only in the first mode, using TextFunctions.Format.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.CSharp;
using Com.ValmeRix.Timing.Misc;

namespace A
{
	/// <summary>
	/// 字符格式化处理类
	/// </summary>
	public static class TextFunctions
	{
		#region 1 - 公用变量和方法

		#region 1.1 - 变量

		/// <summary>
		/// 公用文本
		/// </summary>
		public static string Tag;

		/// <summary>
		/// 小数点符号
		/// </summary>
		public static string DecimalSeparator
		{
			// Read from the current culture on every access, so it follows culture changes made on
			// the calling thread.
			get{return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;}
		}
		
		/// <summary>
		/// 空字符及其字符串形式
		/// </summary>
		public static char NullChar = Convert.ToChar(0);
		/// <summary>
		/// A one-character string holding U+0000, not an empty string.
		/// </summary>
		public static string NullString = NullChar.ToString();
		
		/// <summary>
		/// 供各函数使用的随机数发生器
		/// </summary>
		private static RandomEx random = new RandomEx();

		/// <summary>
		/// 格式化占位符计数
		/// </summary>
		[ThreadStatic]
		private static int placeholderIndex;

		#endregion

		#region 1.2 - 方法

		#region 1.2.1 - Format 动态格式化函数

		#region 1.2.1.1 - Format 调用全局函数 Format 实现动态格式化

		/// <summary>
		/// With an empty argument list the format is returned verbatim: PrepareFormat is skipped,
		/// so "\n" tokens and doubled braces stay exactly as written. Otherwise formatting uses the
		/// current culture.
		/// </summary>
		public static string Format(string format, params object[] args)
		{
			if(args.Length == 0)
				return format;
			else
				return string.Format(PrepareFormat(format), args);
		}

		/// <summary>
		/// Converting to object[] makes each item its own argument; passing the ArrayList itself
		/// would make it a single argument.
		/// </summary>
		public static string Format(string format, ArrayList args)
		{
			return Format(format, args.ToArray());
		}

		#endregion
		
		#region 1.2.1.2 - FormatInvariant 不受本地化格式影响的动态格式化函数
		
		/// <summary>
		/// 动态格式化函数（不受本地化格式影响）
		/// </summary>
		/// <date>2005年11月7日</date>
		public static string FormatInvariant(string format, params object[] args)
		{
			// The invariant culture keeps number and date output the same on every machine, e.g.
			// 1.5 always gives "1.5", never "1,5".
			return Format(CultureInfo.InvariantCulture, format, args);
		}

		public static string FormatInvariant(string format, ArrayList args)
		{
			return Format(CultureInfo.InvariantCulture, format, args.ToArray());
		}

		/// <summary>
		/// Same empty-argument shortcut as the culture-sensitive Format: the provider only matters
		/// when there is something to format.
		/// </summary>
		public static string Format(IFormatProvider provider, string format, params object[] args)
		{
			if(args.Length == 0)
				return format;
			else
				return string.Format(provider, PrepareFormat(format), args);
		}

		#endregion
		
		#region 1.2.1.3 - AppendFormat 动态格式化拼接函数
		
		/// <summary>
		/// 动态拼接实例构建器对象
		/// </summary>
		/// <date>2007年9月5日</date>
		public static void AppendFormat(StringBuilder builder, string format, params object[] args)
		{
			// Goes through the culture-sensitive Format, so numbers in the appended text follow
			// the current culture.
			builder.Append(Format(format, args));
		}
		
		#endregion
		
		#endregion

		#region 1.2.2 - RandomString 生成指定长度的随机字符串

		/// <summary>
		/// 生成指定长度的随机字符串
		/// </summary>
		/// <param name="length">所需随机字符串的字符数</param>
		/// <param name="maxRun">插入空格前连续字符的最大个数（0表示不插入）</param>
		/// <returns>由ASCII数字及英文字母组成的随机字符串</returns>
		/// <date>2005年12月14日</date>
		public static string RandomString(int length)
		{
			// maxRun 0 turns off space insertion.
			return RandomString(length,0);
		}

		public static string RandomString(int length, int maxRun)
		{
			// A negative length is rejected here by the capacity argument; zero yields an empty
			// string.
			StringBuilder builder = new StringBuilder(length);
			int code = 0;
			int run = 0;

			while(builder.Length < length)
			{
				// run counts draws since the last space, rejected ones included, so with maxRun 3
				// a space follows every third draw even if fewer than three characters were kept.
				// Spaces count toward length: length 4, maxRun 3 with every draw kept gives
				// something like "k7Q ", ending in a space.
				if(maxRun > 0 && run >= maxRun)
				{
					builder.Append(" ");
					run = 0;
				}
				else
				{
					// Codes lying between the digit and letter ranges, such as ':' or '[', are
					// drawn too and discarded by the check below, so the loop keeps drawing until
					// enough characters are kept.
					code = random.Next(48, 122);
					run++;

					if((code >= 48 & code <= 57) | (code >= 65 & code <= 90) | (code >= 97 & code <= 122))
						builder.Append((char)code);
				}
			}

			return builder.ToString();
		}

		#endregion

		#region 1.2.3 - Repeat 重复第一个参数所指定次数

		/// <summary>
		/// 重复指定的内容若干次
		/// </summary>
		/// <date>2004年5月7日</date>
		public static string Repeat(this string text, int count)
		{
			// A count of zero or less gives an empty string; "ab".Repeat(3) gives "ababab".
			StringBuilder builder = new StringBuilder();
			for(int index = 1;index<=count;index++)
				builder.Append(text);
			return builder.ToString();
		}
		
		#endregion

		#region 1.2.4 - Center 设定字符串居中

		/// <summary>
		/// 设定字符串居中
		/// </summary>
		/// <date>2005年5月31日</date>
		public static string Center(this string text, int width)
		{
			// The left padding takes half the free space rounded down: "abc" at width 10 gives
			// padded 6, so "   abc" and then "   abc    ", with the odd space on the right. Text
			// longer than width comes back unchanged because both pads then do nothing.
			int padded = (width - text.Length) / 2 + text.Length;
			return text.PadLeft(padded).PadRight(width);
		}

		#endregion

		#region 1.2.5 - Indent,IndentWrapped 缩进处理相关函数

		#region 1.2.5.1 - Indent 缩进处理函数

		/// <summary>
		/// 缩进处理函数
		/// </summary>
		/// <param name="value">需要进行缩进处理的对象</param>
		/// <param name="indent">需要进行的缩进格式</param>
		/// <date>2004年4月27日</date>
		public static string Indent(object value, string indent)
		{
			// With Multiline, ^ matches at the start of the text and after every \n, so each line
			// gets the indent; in CRLF text the \r stays at the end of the previous line. Any
			// object is accepted through ToString.
			return Regex.Replace(value.ToString(), @"^",indent,RegexOptions.Multiline);
		}

		#endregion

		#region 1.2.5.2 - IndentWrapped 按长度缩进函数

		/// <summary>
		/// 按长度折行并缩进
		/// </summary>
		/// <date>2004年4月27日</date>
		public static string IndentWrapped(string text, string indent, int width)
		{
			// The width shrinks by the indent length so indented lines still fit: width 20 with a
			// four-space indent wraps at 16.
			text = WrapText(text, width - indent.Length);
			return Indent(text, indent);
		}

		#endregion

		#endregion
		
		#region 1.2.6 - WrapWords 按照指定长度截断字符串

		/// <summary>
		/// 按照指定长度截断字符串
		/// </summary>
		public static string WrapWords(this string text, int width)
		{
			// Splitting on single spaces means two adjacent spaces produce an empty word.
			string[] arrWords = text.Split(' ');
			OV builder = new OV();
			int count = 0;
			int position = 0;

			foreach(string s in arrWords)
			{
				position++;
				int intLength = s.Length;
				// count sums word lengths only, not the spaces between them, and restarts at zero
				// once it passes width; the word that pushed it over goes to J, the others to T.
				count += intLength;
				if(count>width)
				{
					count = 0;
					builder.J(s);
				}
				else if(position != arrWords.Length)
				{
					// Every word but the last is sent with a trailing space; the last one, found
					// by comparing position with the word count, gets none.
					builder.T(s + " ");
				}
				else
				{
					builder.T(s);
				}
			}

			return builder.ToString();
		}

		#endregion

		#region 1.2.7 - Pluralize 单位数量格式化函数

		/// <summary>
		/// 单位数量格式化函数
		/// </summary>
		/// <date>2005年1月19日</date>
		/// <note>若数量为0或大于1则在单位后添加复数后缀</note>
		public static string Pluralize(double amount, string unit)
		{
			// Returns the unit alone, with "s" added by the rule of the three-argument overload.
			return Pluralize(amount, unit, false);
		}

		/// <summary>
		/// 合并连续的空格
		/// </summary>
		public static string CollapseSpaces(this string text)
		{
			// Only the space character collapses; tabs and other whitespace stay. A leading run
			// keeps one space: "  a   b" gives " a b".
			StringBuilder builder = new StringBuilder();
			foreach (char current in text.ToCharArray())
			{
				if (current == ' ')
				{
					if (builder.Length != 0)
					{
						if (builder[builder.Length - 1] == current)
							continue;
					}
				}
				builder.Append(current);
			}
			return builder.ToString();
		}

		public static string Pluralize(double amount, string unit, bool showAmount)
		{
			string result = null;
			// showAmount puts the amount in front, formatted in the current culture with at most
			// three decimals, e.g. 2.5 and "file" give "2.5 files".
			if(showAmount)
				result = amount.ToString("0.###") + " " + unit;
			else
				result = unit;

			// "s" is added for exactly 0 or anything above 1, so 1 gives "1 file", 0.5 gives "0.5
			// file" and -2 gives "-2 file".
			if((amount == 0 | amount > 1))
				result += "s";

			return result;
		}

		/// <summary>
		/// 数量为1时返回单数形式，否则返回复数形式
		/// </summary>
		public static string Pluralize(int amount, string singular, string plural)
		{
			// Any amount other than exactly 1, including 0 and negatives, picks the plural.
			if (amount == 1)
				return singular;
			else
				return plural;
		}

		#endregion

		#region 1.2.8 - RegexReplace 使用正则表达式进行搜索替换
		
		#region 1.2.8.1 - RegexReplace 无选项设置
		
		/// <summary>
		/// 进行正则表达式搜索替换操作（无选项）
		/// </summary>
		/// <date>2005年1月19日</date>
		public static void RegexReplace(ref string text, string pattern, string replacement)
		{
			RegexReplace(ref text, pattern, replacement, RegexOptions.None);
		}
		
		#endregion
		
		#region 1.2.8.2 - RegexReplace 有选项设置
		
		/// <summary>
		/// 进行正则表达式搜索替换操作（使用选项）
		/// </summary>
		/// <date>2005年1月19日</date>
		public static void RegexReplace(ref string text, string pattern, string replacement, RegexOptions options)
		{
			// The result replaces the caller's variable through ref, so nothing is returned.
			text = Regex.Replace(text, pattern, replacement, options);
		}

		#endregion

		#endregion
		
		#region 1.2.9 - HexToChar 转换16进制字符串为ASCII码字符值

		/// <summary>
		/// 转换16进制字符串为ASCII码字符值
		/// </summary>
		/// <date>2005年1月28日</date>
		public static char HexToChar(string hex)
		{
			//没有进行传入与返回类型合法性检查，因此可能产生错误
			return (char)(int.Parse(hex, NumberStyles.HexNumber));
		}

		#endregion

		#region 1.2.10 - 单字节处理

		#region 1.2.10.1 - ByteToAscii 将一个byte对象转换为ASCII编码的字符串

		public static string ByteToAscii(byte value)
		{
			// Bytes above 0x7F are outside ASCII and decode to '?'.
			return Encoding.ASCII.GetString(new byte[]{value});
		}

		#endregion

		#region 1.2.10.2 - ToAsciiBytes 将字符串转换为byte数组

		public static byte[] ToAsciiBytes(string text)
		{
			// Characters outside ASCII are replaced with '?' (0x3F), so "é" and "ü" each give that
			// same single byte.
			return Encoding.ASCII.GetBytes(text);
		}

		#endregion

		#region 1.2.10.3 - AsciiToByte ASCII格式单一字符转换为单一byte对象

		public static byte AsciiToByte(string text)
		{
			// Exactly one character is accepted and its ASCII code returned, e.g. "A" gives 65;
			// null or any other length throws.
			if(text == null)
				throw new ArgumentNullException("传入了不可转换的空对象。");

			if(text.Length != 1)
				throw new ArgumentException("传入对象字符宽度不为1。");

			if(IsHexByte(text))
				throw new ArgumentException("已不支持传入16进制模式：本方法后续的重载中将忽略这种支持。");

			return Encoding.ASCII.GetBytes(text)[0];
		}

		#endregion

		#endregion

		#region 1.2.11 - ComputeMd5 对字符串进行MD5求算

		/// <summary>
		/// 对字符串进行MD5求算
		/// </summary>
		/// <date>2004年6月3日</date>
		public static string ComputeMd5(string text)
		{
			// The lock covers both the lazy creation and the hashing, because one MD5 instance is
			// shared by every caller and a hash object holds internal state while it works.
			lock(md5Lock)
			{
				if(md5 == null)
					md5 = new MD5CryptoServiceProvider();

				// Because of the ASCII encoding, each non-ASCII character is hashed as the byte of
				// '?'.
				byte[] bytes = ToAsciiBytes(text);

				// The 16-byte digest is turned into text by BasicTypeEx.ToHexString.
				return BasicTypeEx.ToHexString(md5.ComputeHash(bytes));
			}
		}

		/// <summary>
		/// 对字符串进行MD5求算
		/// </summary>
		/// <date>2009-01-07</date>
		public static string ComputeMd5(System.Text.StringBuilder text)
		{
			// Hashes the builder's current contents as one string.
			return ComputeMd5(text.ToString());
		}

		#endregion

		#region 1.2.12 - JoinList,SplitList 相关函数

		#region 1.2.12.1 - JoinList 列表序列化函数

		#region 1.2.12.1.1 - JoinList 按照指定的分隔符序列化列表

		/// <summary>
		/// 按照指定的分隔符序列化列表
		/// </summary>
		/// <date>2004年11月6日</date>
		public static string JoinList(char separator, IList values)
		{
			// The packing rules, such as any quoting of values that contain the separator, belong
			// to CsvWriter.PackLine.
			return CsvWriter.PackLine(separator, values);
		}

		#endregion

		#region 1.2.12.1.2 - JoinList 按照缺省的分隔符序列化列表

		/// <summary>
		/// 按照缺省的分隔符序列化列表
		/// </summary>
		/// <date>2005年7月25日</date>
		public static string JoinList(IList values)
		{
			// Comma is the default, matching the one-argument SplitList.
			return JoinList(',', values);
		}

		#endregion

		#endregion

		#region 1.2.12.2 - SplitList 字符串反序列化函数

		#region 1.2.12.2.1 - SplitList 根据指定的分隔符反序列化字符串

		/// <summary>
		/// 根据指定的分隔符反序列化字符串
		/// </summary>
		/// <date>2004年5月18日</date>
		public static string[] SplitList(char separator, string text)
		{
			// The counterpart of JoinList with the same separator, parsed by CsvReader.ParseLine.
			return CsvReader.ParseLine(separator, text);
		}

		#endregion

		#region 1.2.12.2.2 - SplitList 根据缺省的分隔符反序列化字符串

		/// <summary>
		/// 根据缺省的分隔符反序列化字符串
		/// </summary>
		/// <date>2005年7月25日</date>
		public static string[] SplitList(string text)
		{
			return SplitList(',', text);
		}

		#endregion

		#endregion

		#endregion

		#region 1.2.13 - StripTags 删除XHTML字符串中的标签

		/// <summary>
		/// 删除XHTML字符串中的标签
		/// </summary>
		/// <date>2005年5月16日</date>
		public static string StripTags(string html)
		{
			// The first pass removes anything from '<' to the next '>' with at least one character
			// between them, so "a < b > c" loses "< b >" while "<>" survives. The second pass
			// removes a CR or LF together with the whitespace after it, so "x\r\n  y" becomes
			// "xy"; a newline followed directly by text stays.
			return Regex.Replace(Regex.Replace(html, @"<(.[^>]*)>", ""), @"([\r\n])[\s]+", "");
		}

		#endregion

		#region 1.2.14 - IsNumeric 判断是否为数值对象

		/// <summary>
		/// 判断是否为数值对象
		/// </summary>
		/// <date>2004年7月22日</date>
		public static bool IsNumeric(string text)
		{
			// Null counts as numeric; other text is tested against the pattern returned by LN.H.
			if(text == null)
				return true;

			return Regex.IsMatch(text, LN.H(48140));
		}

		#endregion

		#region 1.2.15 - JoinValues,JoinNonEmpty 数组应用函数

		#region 1.2.15.1 - JoinValues 序列化几个属性

		/// <summary>
		/// 序列化几个属性
		/// </summary>
		/// <date>2005年7月19日</date>
		/// <note>所有输出对象都调用其ToString()进行格式化，空对象将会被替换为空字符串</note>
		public static string JoinValues(string separator, params object[] values)
		{
			// Null and empty values keep their slots: (",", "a", null, "b") gives "a,,b".
			return JoinCore(separator,values,false);
		}

		/// <summary>
		/// 序列化几个属性
		/// </summary>
		/// <param name="separator">分隔符</param>
		/// <param name="values">值集合</param>
		/// <date>2005年7月19日</date>
		/// <note>所有输出对象都调用其ToString()进行格式化，空对象将会被替换为空字符串</note>
		public static string JoinValues(string separator, IEnumerable values)
		{
			return JoinCore(separator,values,false);
		}

		#endregion

		#region 1.2.15.2 - JoinNonEmpty 序列化几个属性并去掉空字符串

		/// <summary>
		/// 序列化几个属性并去掉空字符串
		/// </summary>
		/// <date>2005年10月26日</date>
		/// <note>所有输出对象都调用其ToString()进行格式化，空对象将会被直接丢弃而不被输出</note>
		public static string JoinNonEmpty(string separator, params object[] values)
		{
			// Nulls and values whose ToString is empty are dropped together with their separators:
			// (",", "a", null, "", "b") gives "a,b".
			return JoinCore(separator,values,true);
		}

		/// <summary>
		/// 序列化几个属性并去掉空字符串
		/// </summary>
		/// <param name="separator">分隔符</param>
		/// <param name="values">值集合</param>
		/// <date>2005年10月26日</date>
		/// <note>所有输出对象都调用其ToString()进行格式化，空对象将会被直接丢弃而不被输出</note>
		public static string JoinNonEmpty(string separator, IEnumerable values)
		{
			return JoinCore(separator,values,true);
		}

		#endregion 

		#endregion

		#region 1.2.16 - ListText,ListTextSerial 列表文本输出函数

		#region 1.2.16.1 - ListText 列表文本输出函数

		/// <summary>
		/// 列表文本输出函数
		/// </summary>
		/// <date>2005年12月12日</date>
		public static string ListText(IList values)
		{
			// The IList argument selects the three-argument overload, so the last item gets its
			// own separator: ["a","b","c"] gives "a, b 和 c", and two items give "a 和 b".
			return JoinValues(", " , " 和 ", values);
		}

		#endregion
		
		#region 1.2.16.2 - ListTextSerial 列表文本输出函数

		/// <summary>
		/// 列表文本输出函数
		/// </summary>
		/// <date>2008年4月17日</date>
		public static string ListTextSerial(IList values)
		{
			// Same as ListText with a serial separator: ["a","b","c"] gives "a, b, 以及 c".
			return JoinValues(", " , ", 以及 ", values);
		}

		#endregion

		#endregion

		#region 1.2.17 - JoinValues 序列化输出IList属性

		/// <summary>
		/// 序列化IList属性，最后一项前使用单独的分隔符
		/// </summary>
		/// <date>2005年10月26日</date>
		public static string JoinValues(string separator, string lastSeparator, IList values)
		{
			// No items gives "", and one item gives its ToString with neither separator.
			if(values.Count == 0)
				return "";

			if (values.Count == 1)
				return values[0].ToString();
					
			//数组数大于1时的处理
			OV builder = new OV();
			int index = 0;
			// Walks every item except the last, putting separator only between them; the last item
			// is written after lastSeparator.
			while (index <= values.Count - 2)
			{
				if(index != 0)
					builder.T(separator);
				builder.T(values[index].ToString());
				index++;
			}
			builder.T(lastSeparator);
			builder.T(values[values.Count - 1].ToString());

			return builder.ToString();
		}

		#endregion

		#region 1.2.18 - WrapItems 输出数组属性

		/// <summary>
		/// 输出数组属性，每项前加前缀，项间加分隔符，末项后加后缀
		/// </summary>
		public static string WrapItems(string prefix, string separator, string suffix, IEnumerable items)
		{
			StringBuilder builder = new StringBuilder();
			IList list = YV.O(items);
			int index = 0;
			while(index<list.Count)
			{
				// prefix goes before every item, separator after each item but the last, and
				// suffix after the last only: ("[", ",", "]", {1, 2}) gives "[1,[2]". No items
				// gives "" with no suffix.
				builder.Append(prefix);
				builder.Append(list[index].ToString());
				if(index==list.Count-1)
					builder.Append(suffix);
				else
					builder.Append(separator);
				index++;
			}
			return builder.ToString();
		}
		#endregion

		#region 1.2.19 - ReverseLines 将多行字符串反转

		/// <summary>
		/// 将多行字符串反转
		/// </summary>
		/// <param name="text">需要反转的字符串</param>
		/// <date>2006年6月26日</date>
		public static string ReverseLines(string text)
		{
			// Only CRLF splits lines; text using bare \n is treated as a single line. The reversed
			// lines are rejoined with Environment.NewLine.
			UZ lines = new UZ(Regex.Split(text, "\r\n"));
			lines.Reverse();
			return lines.K(Environment.NewLine);
		}

		#endregion
		
		#region 1.2.20 - EscapeQuotes 对JavaScript字符串进行安全检查
		
		/// <summary>
		/// 对JavaScript字符串进行安全检查
		/// </summary>
		/// <date>2007年12月31日</date>
		public static string EscapeQuotes(string text)
		{
			// The lookbehind skips quotes that already have a backslash, so "it's" becomes "it\'s"
			// while "it\'s" is left alone; ToUpper does not change the inserted text.
			return Regex.Replace(text, @"(?<!\\)'", match => match.Result("\\'").ToUpper());
		}

		#endregion

		#region 1.2.20 - UpperCaseQuoted 匹配内容转大写
		
		/// <summary>
		/// 将匹配内容转换为大写
		/// </summary>
		/// <date>2008年1月10日</date>
		public static string UpperCaseQuoted(string text)
		{
			// A match is either a double-quoted run, which may contain \" escapes, or a run of
			// lowercase ASCII letters. The replacement is group 1 or 2 upper-cased, so the
			// surrounding quotes are dropped: say "hi" becomes SAY HI. Other characters stay as
			// they are.
			return Regex.Replace(text, @"(?:""((?:\\""|[^""])*)"")|([a-z]+)", match => match.Result("$1$2").ToUpper());
		}

		#endregion

		#region 1.2.21 - Format 格式化Hashtable对象以便输出

		/// <summary>
		/// 格式化Hashtable对象以便输出
		/// </summary>
		public static string Format(IDictionary values)
		{
			// Entries come out in the dictionary's enumeration order, which for a Hashtable is not
			// insertion order.
			UZ builder = new UZ();
			foreach(object key in values.Keys)
				builder.JX("{0}='{1}'", new object[] { key, values[key] });
			return builder.K(", ");
		}

		#endregion

		#region 1.2.22 - ToVerbatimLiteral C#字符串转义编码

		/// <summary>
		/// C#字符串转义编码
		/// </summary>
		/// <date>2009/3/12</date>
		public static string ToVerbatimLiteral(string text)
		{
			// Null or empty text gives "" with no @ prefix. Otherwise quotes are doubled and @ is
			// added: say "hi" becomes @"say ""hi""".
			string prefix = string.Empty;

			if (!string.IsNullOrEmpty(text))
			{
				prefix = "@";
				text = text.Replace("\"", "\"\"");
			}

			return string.Format(@"{1}""{0}""", text, prefix);
		}

		#endregion

		#region 1.2.23 - ToCSharpLiteral C#字符串语法转义编码

		/// <summary>
		/// C#字符串语法转义编码
		/// </summary>
		/// <date>2009/5/9</date>
		public static string ToCSharpLiteral(string text)
		{
			// The C# code generator writes the string as a regular quoted literal with escapes,
			// such as \" for a quote and \n for a line feed.
			using (StringWriter writer = new StringWriter())
            {
                CSharpCodeProvider provider = new CSharpCodeProvider();
                try
                {
				    provider.GenerateCodeFromExpression(new CodePrimitiveExpression(text), writer, null);
				    return writer.ToString();
                }
				finally
                {
                    if ((provider is IDisposable))
                        provider.Dispose();
                }
            }
		}

		#endregion

		#region 1.2.24 - IsHexByte 判断是否可以表示为单个数据的16进制表达式
		
		/// <summary>
		/// 判断是否可以表示为单个数据的16进制表达式
		/// </summary>
		/// <date>2009/9/18</date>
		public static bool IsHexByte(string text)
		{
			// Needs a lowercase "0x" and exactly two letters or digits after it; the class admits
			// any letter, so "0xZZ" matches just as "0x1F" does.
			return Regex.IsMatch(text, @"^0x[A-Za-z0-9][A-Za-z0-9]$");
		}

		#endregion

		#region 1.2.25 - UnescapeUnicodeSequences Unicode转义序列还原
		
		/// <summary>
		/// 将字符串中的Unicode转义序列还原为字符
		/// </summary>
		public static string UnescapeUnicodeSequences(string text)
		{
			return Regex.Replace(text, @"(?i:\\u[0-9A-Fa-f]{4})|[\x00-\xFF]*", match => HexToUtf32(match.Result(LN.H(4888))));
		}

		#endregion

		#region 1.2.26 - HexToUtf32 将HEX编码字符串转换为UTF32格式

		/// <summary>
		/// 将HEX编码字符串转换为UTF32格式
		/// </summary>
		/// <date>2010/1/21</date>
		public static string HexToUtf32(string hex)
		{
			// The value's bytes come out in machine order and Encoding.UTF32 reads little-endian,
			// so on a little-endian host "0041" gives bytes 41 00 00 00, which decode to "A". Text
			// that isn't hex, or that exceeds 32 bits, makes UInt32.Parse throw.
			UInt32 code = UInt32.Parse(hex, System.Globalization.NumberStyles.HexNumber);

			return System.Text.Encoding.UTF32.GetString(BitConverter.GetBytes(code));
		}

		#endregion

		#region 1.2.27 - NormalizeUnicodeEscapes 规范字符串中的Unicode编码

		/// <summary>
		/// 规范字符串中的Unicode转义编码的大小写
		/// </summary>
		/// <date>2010/1/19</date>
		public static string NormalizeUnicodeEscapes(string text)
		{
			return Regex.Replace(text, @"\\u([0-9A-Fa-f]{4})", match => match.Result("$1").ToUpper() + match.Result(LN.H(5981)).ToLower());
		}

		#endregion

		#region 1.2.28 - Truncate 截断字符串方法

		/// <summary>
		/// 字符串截断选项
		/// </summary>
		[Flags]
		public enum TruncateOptions
		{
			/// <summary>
			/// 使用默认参数
			/// </summary>
			None = 0,

			/// <summary>
			/// 在词组边界截断
			/// </summary>
			AtWord = 1,

			/// <summary>
			/// 截断位置后移至词组结尾
			/// </summary>
			/// <remarks>此选项要求在词组边界截断已设定</remarks>
			ToWordEnd = 2,

			/// <summary>
			/// 截断后追加三点后缀
			/// </summary>
			Dots = 4,

			/// <summary>
			/// 截断后追加省略号后缀
			/// </summary>
			Ellipsis = 8,

			/// <summary>
			/// 后缀前追加空格
			/// </summary>
			SpaceBeforeSuffix = 16
		}

		/// <summary>
		/// 按照规定的长度截断一个字符串
		/// </summary>
		/// <returns>截断后的字符串</returns>
		public static string Truncate(string text, int length, TruncateOptions options)
		{
			// Null gives "", and text already within length comes back unchanged, with no suffix.
			if (text == null) return "";
			if (text.Length <= length) return text;

			bool dots = ((options & TruncateOptions.Dots) == TruncateOptions.Dots);
			bool ellipsis = ((options & TruncateOptions.Ellipsis) == TruncateOptions.Ellipsis);
			bool addSuffix = dots | ellipsis;

			bool space = (options & TruncateOptions.SpaceBeforeSuffix) == TruncateOptions.SpaceBeforeSuffix;

			// Room for the suffix is reserved before cutting: Dots takes 3 off the length (4 with
			// a space) and Ellipsis takes 2 (3 with a space).
			if (dots)
			{
				if (space)
					length = Math.Max(0, length - 4);
				else
					length = Math.Max(0, length - 3);
			}

			// If both Dots and Ellipsis are set, both reservations are taken, but only "..." is
			// appended.
			if (ellipsis)
			{
				if (space)
					length -= 3;
				else
					length -= 2;
			}

			bool atWord = ((options & TruncateOptions.AtWord) == TruncateOptions.AtWord);
			bool toWordEnd = ((options & TruncateOptions.ToWordEnd) == TruncateOptions.ToWordEnd);

			string result = text;
			// LastIndexOf searches backwards starting at index "length". TruncateAtWord("hello
			// world foo", 10) reduces the length to 6, finds the space at 5 and gives "hello ...".
			int lastSpace = result.LastIndexOf(" ", length, StringComparison.CurrentCultureIgnoreCase);

			// Without AtWord the cut is exact: "abcdefghij" at length 8 with Dots reserves 3,
			// keeps "abcde" and returns "abcde...", 8 characters in all.
			if (atWord == false)
				result = result.Remove(length);
			else if (toWordEnd)
			{
				// With AtWord and ToWordEnd the cut moves forward to the first space at or after
				// length; if there is none, the text is kept whole and so gets no suffix.
				int nextSpace = result.IndexOf(" ", length, StringComparison.CurrentCultureIgnoreCase);
				if (nextSpace != -1)
					result = result.Remove(nextSpace);
			}
			else if (lastSpace > -1)
				result = result.Remove(lastSpace);

			//判断是否有追加后缀的必要
			if (addSuffix)
			{
				// The suffix is added only when something was actually removed.
				if (result.Length < text.Length)
				{
					if (space)
						result += " ";

					result += dots ? "..." : "…";
				}
			}

			return result;
		}

		public static string TruncateAtWord(string text, int length)
		{
			// A word-boundary cut followed by " ...", with four characters reserved for it.
			return Truncate(text, length, TruncateOptions.AtWord | TruncateOptions.Dots | TruncateOptions.SpaceBeforeSuffix);
		}

		#endregion

		#region 1.2.29 - Ordinal 返回序数显示

		/// <summary>
		/// 返回序数显示
		/// </summary>
		public static string Ordinal(int number)
		{
			// Zero returns "0" with no suffix.
			if (number == 0)
				return "0";

			int lastTwo = number % 100;

			// 11, 12 and 13 in the last two digits take "th": 112 gives "112th" while 121 gives
			// "121st". C# remainders keep the sign, so negatives fall to the default: -1 gives
			// "-1th".
			if (lastTwo == 11 | lastTwo == 12 | lastTwo == 13)
				return number + "th";

			switch (number % 10)
			{

				case 1:
					return number + "st";

				case 2:
					return number + "nd";

				case 3:
					return number + "rd";

				default:
					return number + "th";

			}
		}

		#endregion

		#region 1.2.30 - Rot13 字母轮换

		/// <summary>
		/// 将字母轮换13位
		/// </summary>
		public static string Rot13(string text)
		{
			StringBuilder builder = new StringBuilder();
			// Only ASCII letters rotate; everything else is copied.
			Regex letter = new Regex("[A-Za-z]");
			string source = text;

			for (int index = 0; index < source.Length; index++)
			{
				char current = source[index];

				if (letter.IsMatch(current.ToString()))
				{
					// Masking with 0xDF maps the letter to upper case (65..90). Subtracting 52 and
					// taking mod 26 rotates it by 13 into 0..25, and adding back the case bit 0x20
					// plus 65 restores the case. 'A' gives 13, so 'N'; 'N' gives 0, so 'A'; 'a'
					// gives 13+32+65, so 'n'.
					int rotated = ((current & 0xDF) - 52) % 26 + (current & 0x20) + 65;
					builder.Append((char)rotated);
				}
				else
					builder.Append(current);
			}
			return builder.ToString();
		}

		#endregion

		#region 1.2.31 - WrapText 均衡折行

		/// <summary>
		/// 均衡折行
		/// </summary>
		public static string WrapText(string text, int width)
		{
			// Each existing line, split on Environment.NewLine, is wrapped on its own, so existing
			// breaks are kept.
			string[] arrOriginalLines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			char[] arrChars = new char[] { ' ', '-', '\t' };

			List<string> alNewLines = new List<string>();
			foreach (string sOriginalLine in arrOriginalLines)
			{
				StringBuilder sbNewLine = new StringBuilder();
				// Spaces and tabs become tokens of their own while '-' stays on the end of its
				// word, so breaks can fall after hyphens.
				string[] arrWordsAndDelimiters = SplitKeepDelimiters(sOriginalLine, arrChars);

				int intCurrentLineLength = 0;
				for (int j = 0; j < arrWordsAndDelimiters.Length; j++)
				{
					string sWord = arrWordsAndDelimiters[j];
					// A token that doesn't fit starts a new line, unless the line is still empty.
					if (intCurrentLineLength + sWord.Length > width)
					{
						if (intCurrentLineLength > 0)
						{
							sbNewLine.Append(Environment.NewLine);
							intCurrentLineLength = 0;
						}

						// Tokens longer than width are cut into pieces of width-1 characters plus
						// '-': width 5 and "abcdefghij" give "abcd-", "efgh-" and then "ij".
						while (sWord.Length > width)
						{
							sbNewLine.Append(sWord.Substring(0, width - 1) + "-");
							sWord = sWord.Substring(width - 1);
							sbNewLine.Append(Environment.NewLine);
						}

						// A space token that would open a new line is trimmed to nothing, so
						// wrapped lines don't start with whitespace.
						sWord = sWord.TrimStart();
					}

					sbNewLine.Append(sWord);
					intCurrentLineLength += sWord.Length;
				}

				alNewLines.Add(sbNewLine.ToString());
			}

			return YV.J(alNewLines, Environment.NewLine);
		}

		/// <summary>
		/// 按分隔符拆分字符串并保留分隔符
		/// </summary>
		private static string[] SplitKeepDelimiters(string text, char[] delimiters)
		{
			// "well-known fact" yields "well-", "known", " ", "fact". Two adjacent delimiters
			// produce an empty word between them, and the text after the last delimiter is always
			// added, even when empty.
			List<string> arrResult = new List<string>();

			int intWordStartIndex = 0;
			while (true)
			{
				int intIndexOfFoundChar = text.IndexOfAny(delimiters, intWordStartIndex);

				if (-1 == intIndexOfFoundChar)
				{
					// no more delimiters
					arrResult.Add(text.Substring(intWordStartIndex));
					return arrResult.ToArray();
				}

				string sWord = text.Substring(intWordStartIndex, intIndexOfFoundChar - intWordStartIndex);
				char cDelimiter = text.Substring(intIndexOfFoundChar, 1)[0];

				if (Char.IsWhiteSpace(cDelimiter))
				{
					arrResult.Add(sWord);
					arrResult.Add(cDelimiter.ToString());
				}
				else
					arrResult.Add(sWord + cDelimiter);

				intWordStartIndex = intIndexOfFoundChar + 1;
			}
		}
		#endregion

		#region 1.2.32 - ReflowQuoted 整理空行及引号内容

		/// <summary>
		/// 合并连续空行，并在引号内容后追加换行
		/// </summary>
		public static string ReflowQuoted(string text)
		{
			// Each run of three CRLF pairs becomes a single "\n": six pairs give one "\n", while
			// four give "\n" followed by the one CRLF left over.
			text = Regex.Replace(text, @"(?:" + @"\r\n\r\n\r\n" + ")+", "\n", RegexOptions.Multiline);
			// Each double-quoted span, which may cross lines, is replaced by its content plus
			// "\n", so the quotes are dropped: say "hi" now becomes say hi, a line feed, and "
			// now".
			text = Regex.Replace(text, @"(?s:" + "\\\"" + @"((?: |.)*?)" + "\\\"" + ")", match => match.Result("$1") + "\n");
			return text;
		}

		#endregion

		#region 1.2.33 - 转换换行符

		#region 1.2.33.1 - EscapeLineEnding 转换换行符

		/// <summary>
		/// 转换换行符
		/// </summary>
		public static string EscapeLineEnding(string text)
		{
			// Where Environment.NewLine is already CRLF this changes nothing; where it is "\n",
			// each line feed becomes CRLF.
			return text.Replace(Environment.NewLine, "\r\n");
		}

		#endregion

		#region 1.2.33.2 - 空字符串占位

		#region 1.2.33.2.1 - DashIfEmpty 为空时返回占位符

		/// <summary>
		/// 字符串为空时返回占位符
		/// </summary>
		/// <date>2010-02-07</date>
		public static string DashIfEmpty(string text)
		{
			// Null and empty both give the placeholder; whitespace-only text is returned
			// unchanged.
			if (!string.IsNullOrEmpty(text))
				return text;

			return @"-";
		}

		#endregion

		#region 1.2.33.2.2 - DoubleDashIfEmpty 为空时返回占位符

		/// <summary>
		/// 字符串为空时返回占位符
		/// </summary>
		/// <date>2010-02-07</date>
		public static string DoubleDashIfEmpty(string text)
		{
			// Same rule as DashIfEmpty, with a two-character placeholder.
			if (!string.IsNullOrEmpty(text))
				return text;

			return @"--";
		}

		#endregion

		#region 1.2.33.2.3 - TripleDashIfEmpty 为空时返回占位符

		/// <summary>
		/// 字符串为空时返回占位符
		/// </summary>
		/// <date>2010-02-07</date>
		public static string TripleDashIfEmpty(string text)
		{
			if (!string.IsNullOrEmpty(text))
				return text;

			return @"---";
		}

		#endregion

		#endregion

		#region 1.2.33.3 - RenderBar 绘制文本刻度条

		/// <summary>
		/// 按照数值在上下限之间的位置绘制文本刻度条
		/// </summary>
		/// <date>2010-02-05</date>
		public static string RenderBar(BarOptions options)
		{
			#region 异常处理

			if (options.Maximum < options.Minimum)
				throw new ArgumentException(@"必须保证上限值不小于下限值。");

			#endregion

			#region 超限型

			OV builder;
			int before, after;

			// An out-of-range value draws the bar empty and puts Marker outside it, on the side
			// the value overshoots, separated from it by fill scaled to the overshoot.
			if (options.Value < options.Minimum | options.Value > options.Maximum)
			{
				builder = new OV();

				//低于下限
				if (options.Value < options.Minimum)
				{
					builder.T(options.Marker);
					// The overshoot is scaled to bar units before QB.CH and then reduced by one:
					// limits 0..10, Length 10 and Value -5 give 5 here. Repeat turns a negative
					// count into no fill.
					before = (int)QB.CH((options.Minimum - options.Value) / (options.Maximum - options.Minimum) * options.Length) - 1;
					builder.T(Repeat(options.Fill, before));
				}

				builder.T(options.Start);
				// The bar itself is entirely Fill, Length characters between Start and End.
				builder.T(Repeat(options.Fill, options.Length));
				builder.T(options.End);

				//高于上限
				if (options.Value > options.Maximum)
				{
					after = (int)QB.CH((options.Value - options.Maximum) / (options.Maximum - options.Minimum) * options.Length) - 1;
					builder.T(Repeat(options.Fill, after));
					builder.T(options.Marker);
				}

				return builder.ToString();
			}

			#endregion

			#region 标准型

			OV bar = new OV();

			bar.T(options.Start);

			//计算标记位置
			int position = (int)QB.CH((options.Value - options.Minimum) / (options.Maximum - options.Minimum) * options.Length);
			bar.T(Repeat(options.Fill, position));

			bar.T(options.Marker);
			// position and Length - position add up to Length, so the marker makes the bar one
			// character longer; when position equals Length, the second run is empty.
			bar.T(Repeat(options.Fill, options.Length - position));
			bar.T(options.End);

			return bar.ToString();

			#endregion
		}

		#endregion

		#region 1.2.33.4 - ParseCsv 读取逗号分隔文本到列表对象

		/// <summary>
		/// 读取逗号分隔文本到列表对象
		/// </summary>
		/// <date>2010-06-10</date>
		/// <remarks>支持双引号内嵌入的逗号和换行</remarks>
		public static List<List<string>> ParseCsv(TextReader reader)
		{
			// A single pass over the characters tracks whether it is inside double quotes; commas
			// and line feeds split cells and rows only outside them, and a line feed inside quotes
			// is stored as a space.
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();

			bool inQuotes = false;
			StringBuilder cell = new StringBuilder();
			long charCount = 0;
			int rowCount = 0;

			while (reader.Peek() != -1)
			{
				charCount++;
				// Read cannot return -1 here because Peek was checked first.
				char current = (char)reader.Read();

				// Every quote flips the state and none is stored, so a doubled quote inside a
				// field vanishes: "a""b" gives ab.
				if (current == '"')
					inQuotes = !inQuotes;

				//逗号出现并且不在双引号内，换到下一列输出
				if (current == ',' && !inQuotes)
				{
					//避免写入逗号前后紧跟的空格
					row.Add(cell.ToString().Trim());
					// Setting Length to zero reuses the same buffer for the next cell.
					cell.Length = 0;
				}

				//换行符出现并且不在双引号内，换到下一行
				else if (current == '\n' && !inQuotes)
				{
					row.Add(cell.ToString().Trim());
					cell.Length = 0;

					rows.Add(row);

					rowCount++;

					row = new List<string>();
				}

				//其他状态
				else
				{
					//忽略双引号和回车，其他均加入缓存
					if (current != '"' && current != '\r')
						cell.Append(current == '\n' ? ' ' : current);

				}
			}

			// The last row is always added, so empty input gives one row with one empty cell, and
			// text ending in "\n" gives a final row holding a single empty cell.
			row.Add(cell.ToString().Trim());
			rows.Add(row);

			return rows;
		}

		#endregion

		#endregion

		#region 1.2.34 - JoinLines 多行输出

		public static string JoinLines(LineOutputFormat format, IList lines)
		{
			// A null or empty list gives "".
			if (lines == null || lines.Count == 0)
				return "";

			// HTML opens with "<p>" and a tab and passes "<br />", a newline and a tab to YV.J.
			// Text puts ">>" and a tab in front. Any other format also adds a newline after the
			// first ">>" marker and a closing "$>~~" line.
			if (format == LineOutputFormat.HTML)
				return @"<p>	" + YV.J(lines, @"<br />" + Environment.NewLine + @"	");

			if (format == LineOutputFormat.Text)
				return @">>	" + YV.J(lines, Environment.NewLine + @">>	");

			return @">>	" + Environment.NewLine + YV.J(lines, Environment.NewLine + @">>	") + Environment.NewLine + @"$>~~" + Environment.NewLine;
		}

		#endregion

		#region 1.2.35 - FormatBytes 转化文件大小的多字节格式

		/// <summary>
		/// 转化文件大小的多字节格式
		/// </summary>
		/// <date>2010-02-10</date>
		public static string FormatBytes(long bytes, int decimals = 1)
		{
			#region 初始化

			// The unit list reaches EB, which covers any long value.
			string[] arrStrUnits = new string[] { "B", "kB", "MB", "GB", "TB", "PB", "EB" };

			#endregion

			#region 进行转换

			if (bytes == 0)
				return "0" + arrStrUnits[0];

			// Math.Abs throws OverflowException for long.MinValue.
			long lngFileLength = Math.Abs(bytes);

			// The exponent picks the unit: 1536 gives a base-1024 log of about 1.06, floored to 1,
			// so kB.
			int intBase = System.Convert.ToInt32(Math.Floor(Math.Log(lngFileLength, 1024)));

			// 1536 / 1024 = 1.5, giving "1.5kB" with no space. A value just under the next unit
			// can round up: 1048575 bytes gives "1024kB".
			double dbComputeResult = Math.Round(lngFileLength / Math.Pow(1024, intBase), decimals);

			// The sign is put back after scaling, so -1536 gives "-1.5kB"; the number uses the
			// current culture's default double formatting.
			return (Math.Sign(bytes) * dbComputeResult) + arrStrUnits[intBase];

			#endregion
		}

		#endregion

		#region 1.2.36 - SplitLines

		public static string[] SplitLines(this string text)
		{
			// A CRLF pair splits once, not twice; a lone \r is not a separator and stays in the
			// line.
			return text.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.None);
		}

		#endregion
		
		#region 1.2.37 - NumberPlaceholder 占位符计数

		/// <summary>
		/// 为格式占位符编号
		/// </summary>
		private static string NumberPlaceholder(Match match)
		{
			// The string is built before the finally block raises the counter, so the first match
			// gets 0, the second 1, and so on; the digits after the token take no part in it.
			try
			{
				return "{" + placeholderIndex.ToString() + "}";
			}
			finally
			{
				placeholderIndex++;
			}
		}

		#endregion

		#region 1.2.38 - 序列化代码

		#region 1.2.38.1 - JoinCore 动态拼接对象函数

		/// <summary>
		/// 动态拼接函数，可去除空字符串对象
		/// </summary>
		/// <date>2005年7月19日</date>
		private static string JoinCore(string separator, IEnumerable values, bool skipEmpty)
		{
			StringBuilder builder = new StringBuilder();

			foreach (object value in values)
			{
				// Null and values whose ToString is "" both count as empty.
				bool isEmpty = value == null || value.ToString() == "";

				// A value is written unless it is empty and skipEmpty is set; a skipped value
				// leaves no separator.
				if ((isEmpty & skipEmpty) == false)
				{
					// Whether a separator is added depends on the builder already holding text, so
					// empty values at the start add nothing: (",", null, "b") gives "b", while
					// (",", "a", null, "b") gives "a,,b".
					if (builder.Length != 0)
						builder.Append(separator);

					if (isEmpty)
						builder.Append("");
					else
						builder.Append(value.ToString());
				}
			}

			return builder.ToString();
		}


		#endregion
		
		#region 1.2.38.2 - PrepareFormat 格式化标准选项

		/// <summary>
		/// 格式化标准选项
		/// </summary>
		private static string PrepareFormat(string format)
		{
			// Matches a literal backslash followed by n in the format text, two characters, and
			// turns it into a real line break.
			format = Regex.Replace(format, @"\\n", System.Environment.NewLine);
			// A line break is inserted before each "@=>".
			format = Regex.Replace(format, @"@=>", System.Environment.NewLine + @"@=>");
			// The counter is per thread, so concurrent calls each number from 0. It has to be
			// reset here because NumberPlaceholder only raises it.
			placeholderIndex = 0;
			// Each "@\" token with digits is renumbered by position, whatever its own number: "@\5
			// and @\2" becomes "{0} and {1}", which string.Format then fills from args in that
			// order.
			format = Regex.Replace(format, @"(?!\$)@\\([0-9]+)", NumberPlaceholder);
			return format;
		}

		#endregion

		#endregion

		#endregion

		#region BarOptions 文本刻度条输出选项

		/// <summary>
		/// Options for RenderBar. Minimum, Maximum and Value start at 0, and Start and End default
		/// to empty, so by default the bar holds only fill and marker.
		/// </summary>
		public class BarOptions
		{
			public double Minimum;
			public double Maximum;
			public double Value;
			public string Start = "";
			public string End = "";
			public int Length = 10;
			public string Fill = "-";
			public string Marker = "░";
		}

		#endregion

		#region MD5 哈希求值算法

		/// <summary>
		/// Created on first use by ComputeMd5 and reused afterward; it is touched only while
		/// md5Lock is held.
		/// </summary>
		private static MD5CryptoServiceProvider md5;

		/// <summary>
		/// Guards md5 across threads.
		/// </summary>
		private static readonly object md5Lock = new object();

		#endregion

		#endregion
	}

	/// <summary>
	/// 网页正文折行对象。
	/// </summary>
	/// <date>2007年8月9日</date>
	public class HtmlTextWrapper
	{
		#region 公共属性

		/// <summary>
		/// 换行后的左边距
		/// </summary>
		public string LeftMargin = "";

		/// <summary>
		/// 起始文本
		/// </summary>
		public string Lead = "";

		/// <summary>
		/// 单行字符数
		/// </summary>
		public int Width = 76;

		/// <summary>
		/// 行终字符
		/// </summary>
		public string LineEnding = Environment.NewLine;
		#endregion

		#region 公共方法

		/// <summary>
		/// 格式化HTML字符串
		/// </summary>
		/// <date>2007年8月9日</date>
		public string Wrap(string html)
		{
			//输出构造实例
			string result = Lead;

			//当前行字符数
			int lineLength = Lead.Length;
			// lineStart records lineLength at the start of the current line; while the two are
			// equal, nothing has been placed on the line yet.
			int lineStart = Lead.Length;

			//换行构造对象
			string lineBreak = LineEnding + LeftMargin;
			Match match;

			while (true)
			{
				//判断标签指令是否为非成对指令
				match = Regex.Match(html, @"<([^(a-z)>]*?(!DOCTYPE|meta|br|img).*?)>([^$]*)");
				if (match.Success)
				{
					html = match.Result("$3");
					// The tag text goes out with Lead after it, and the line counters restart, so
					// the next word begins a fresh line.
					result = result + match.Result("$1") + Lead;
					lineLength = lineStart = Lead.Length;
				}
				else
				{
					// Otherwise it takes the first plain lowercase tag without attributes, such as
					// <p>; word is the name between the brackets.
					match = Regex.Match(html, @"<([a-z]+)>([^$]*)");

					if (match.Success)
					{
						//覆盖已处理步骤
						html = match.Result("$2");

						//取得单个标签构成的待排文字内容
						string word = match.Result("$1");

						while (true)
						{
							// A word that fits is added. The lineLength == lineStart case accepts
							// a word on an empty line even when it is wider than Width, which
							// keeps this loop from breaking lines forever.
							if (lineLength + word.Length <= Width | lineLength == lineStart)
							{
								//若不满一行则递增
								lineLength = lineLength + word.Length;
								result = result + word;
								break;
							}
							else
							{
								//排版下一行
								result += lineBreak;
								// After a break the line restarts at Lead.Length, although the
								// text written is LineEnding plus LeftMargin.
								lineStart = lineLength = Lead.Length;
								word = Regex.Replace(word, @"<(.[^>]*)>", "");
								continue;
							}
						}
					}
					else
					{
						//没有待排内容，排版完成
						break;
					}
				}
			}

			// An unfinished last line gets LineEnding. Otherwise a trailing lineBreak, "</p>" and
			// Lead at the end of the result are replaced by one LineEnding. LineEnding, LeftMargin
			// and Lead go into that pattern unescaped, so any regex characters in them take
			// effect.
			if (lineLength != lineStart)
				//不满一行的结尾处理
				result = result + LineEnding;
			else
				//<p>块内容替换
				result = Regex.Replace(result, "(?i)" + lineBreak + "</p>.*?" + Lead + "$", LineEnding);

			return result;
		}

		/// <summary>
		/// 按指定宽度格式化HTML字符串
		/// </summary>
		public static string Wrap(string html, int width)
		{
			// Every other setting keeps its default: empty Lead and LeftMargin, and
			// Environment.NewLine line endings.
			return new HtmlTextWrapper { Width = width }.Wrap(html);
		}

		/// <summary>
		/// 按指定宽度和左边距格式化HTML字符串
		/// </summary>
		public static string Wrap(string html, int width, string leftMargin)
		{
			// Same, with LeftMargin added after each line break.
			string result = new HtmlTextWrapper { Width = width, LeftMargin = leftMargin }.Wrap(html);
			return result;
		}
		#endregion

	}

	/// <summary>
	/// [通用类]对&lt;QueryString&gt;的字段进行管理
	/// </summary>
	public class QueryString
	{

		#region Public 属性

		/// <summary>
		/// 使用编码模式
		/// </summary>
		/// <remarks>当打开此项后查询字符串中的内容将使用UrlEncode编码</remarks>
		public bool UseEncoding = false;

		/// <summary>
		/// 自动移除空字符串字段
		/// </summary>
		/// <remarks>当打开此项后若添加的内容为空则将会被丢弃掉</remarks>
		public bool SkipEmpty = true;
		
		#endregion

		#region Private 变量

		/// <summary>
		/// 字段数组
		/// </summary>
		private Hashtable parameters = new Hashtable();

		/// <summary>
		/// URL脚本文件名
		/// </summary>
		private string scriptName = "";

		/// <summary>
		/// 生成的URL查询字符串
		/// </summary> 
		private string query;

		#endregion

		#region 构造

		/// <summary>
		/// 构造函数     无参数
		/// </summary>
		public QueryString()
		{
		}

		/// <summary>
		/// 构造函数     Url参数
		/// </summary>
		public QueryString(string url)
		{
			// The ScriptName setter keeps the part before '?' and feeds the query pairs through
			// Set, so SkipEmpty applies to them.
			ScriptName = url;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="url">ScriptName</param>
		/// <param name="useEncoding">UseEncodeMode</param>
		public QueryString(string url, bool useEncoding)
		{
			// UseEncoding is set first so the parsed pairs go into the encoded query text rather
			// than the Hashtable.
			this.UseEncoding = useEncoding;
			ScriptName = url;
		}

		#endregion

		#region Property

		/// <summary>
		/// 脚本文件名
		/// </summary>
		/// <date>2005年3月27日</date>
		public string ScriptName
		{
			get
			{
				return scriptName;
			}

			set
			{
				// Everything from the first '?' on is removed.
				scriptName = Regex.Replace(value, @"\?.*", "");

				// The pairs come from the full value via QueryUri.ParseQuery. Existing parameters
				// are not cleared, so setting ScriptName again adds to them.
				IDictionaryEnumerator EnumHt = QueryUri.ParseQuery(value, false, true).GetEnumerator();

				while (EnumHt.MoveNext())
				{
					DictionaryEntry ParamEntry = (DictionaryEntry)EnumHt.Current;
					Set(ParamEntry.Key.ToString(), ParamEntry.Value);
				}
			}
		}

		/// <summary>
		/// URL链接对象
		/// </summary>
		/// <date>2005年2月18日</date>
		public string Url
		{
			get
			{
				#region 获得所有子属性并生成URL

				// Without encoding, the query is rebuilt from the Hashtable on every read, so the
				// pair order follows Hashtable enumeration; with encoding, the text built by Set
				// is returned as it is.
				if (UseEncoding == false)
				{
					query = "";
					foreach (object current in parameters)
					{
						DictionaryEntry entry = (DictionaryEntry)current;

						//传入参数字符串拼接
						if (!String.IsNullOrEmpty(query))
							query += @";";

						// Pairs are written as key='value', separated by ';', with both sides
						// passed through Encode; Encode leaves single quotes as they are.
						query += TextFunctions.Format("{0}='{1}'", Encode(entry.Key), Encode(entry.Value));
					}
				}

				#endregion

				#region 拼接子属性和脚本名
				
				//子属性为空则返回脚本URL链接
				if (string.IsNullOrEmpty(query))
					return ScriptName;
				else
				{

					//增加脚本名和"?"作为URL头部
					return ScriptName + @"?" + query;

				}

				#endregion
			}
		}

		#endregion

		#region Public 静态 方法

		/// <summary>
		/// 转为绝对URL
		/// </summary>
		public static string ToAbsoluteUrl(string baseUrl, string relativeUrl)
		{
			// baseUrl has to be absolute for the Uri constructor. relativeUrl is resolved against
			// it the way a browser resolves a link, so a bare file name replaces the last path
			// segment.
			System.Uri uri = new Uri(new Uri(baseUrl), relativeUrl);
			return uri.AbsoluteUri;
		}

		/// <summary>
		/// 编码URL
		/// </summary> 
		/// <date>2005年2月18日</date>
		public static string Encode(object value)
		{
			#region 转义文本

			// Null gives "". UrlEncode writes spaces as '+' and a literal '+' as an escape, so the
			// first replacement turns only spaces into %20; %27 is turned back into a single
			// quote.
			if (value == null)
				return "";
			else
				//空格转义为%20，"~" "'" 不转义
				return Regex.Replace(Regex.Replace(Regex.Replace(System.Web.HttpUtility.UrlEncode(value.ToString()), @"\+", @"%20"), @"%7E", @"~"), @"%27", @"'");

			#endregion
		}

		/// <summary>
		/// 解码URL
		/// </summary>
		/// <date>2005年2月18日</date>
		public static string Decode(object value)
		{
			// UrlDecode also turns '+' into a space.
			return System.Web.HttpUtility.UrlDecode(value.ToString());
		}

		/// <summary>
		/// 将\u0000格式的字符还原为UTF32格式字符
		/// </summary>
		/// <date>2010/1/21</date>
		public static string UnescapeUnicode(string text)
		{
			return Regex.Replace(text, "(?i:" + @"\\u([0-9A-Fa-f]{4})" + "|" + @"[\x00-\xFF]*" + ")", match => TextFunctions.HexToUtf32(match.Result("$1")));
		}

		#endregion

		#region Public 方法

		/// <summary>
		/// 添加或者修改查询字符串数组中的一个值
		/// </summary>
		/// <date>2005年7月14日</date>
		public void Set(string key, object value)
		{
			#region 若值本身为空则拒绝添加

			// Values whose text is empty are dropped while SkipEmpty is on; both conditions are
			// evaluated because & does not short-circuit.
			if ((string.IsNullOrEmpty(value.ToString())) & this.SkipEmpty)
				return;

			#endregion
			// Without encoding, the Hashtable indexer replaces any earlier value for the key, and
			// the value is stored as its ToString text.
			if (this.UseEncoding)
			{
				#region 启用编码模式的修改、添加
				// In encoding mode, key and value are encoded here and appended to query as
				// key=value. An existing key is not replaced, so setting it twice leaves two
				// pairs.
				key = Encode(key);
				value = Encode(value);

				if (!String.IsNullOrEmpty(query))
					query += @";";

				query += key + @"=" + value.ToString();

				#endregion
			}
			else
				//指定字段KV键值对
				parameters[key] = value.ToString();
		}

		/// <summary>
		/// 清除所有已定义参数
		/// </summary>
		/// <date>2005年4月5日</date>
		public void Clear()
		{
			// Only the Hashtable is emptied; in encoding mode the pairs live in query, which stays
			// as it is.
			parameters.Clear();
		}

		/// <summary>
		/// 移除一个查询字符串
		/// </summary>
		/// <date>2005年2月18日</date>
		public void Remove(string key)
		{
			if (this.UseEncoding)
			{
				#region 启用编码模式的删除
				key = Encode(key);

				// Deletes each key=value span along with its following ';'; the key has already
				// been encoded so it takes the form Set wrote.
				query = Regex.Replace(query, key + "=[^;]*;?", "");
				#endregion
			}
			else
			{
				#region 删除
				if (parameters.Contains(key))
					parameters.Remove(key);
				#endregion
			}
		}

		/// <summary>
		/// 确定查询字符串中是否包含指定的项
		/// </summary>
		/// <date>2005年2月18日</date>
		public bool Contains(string key)
		{
			if (this.UseEncoding)
			{
				#region 启用编码模式的查询
				key = Encode(key);
				// Looks for the encoded key followed by '=' in the full Url text.
				return Regex.IsMatch(Url, @"(;|^)?" + key + @"=");
				#endregion
			}
			else
			{
				#region 查询
				return parameters.ContainsKey(key);
				#endregion
			}
		}

		/// <summary>
		/// 获取查询字符串的所有字段名
		/// </summary>
		/// <date>2005年2月18日</date>
		public string[] GetKeys()
		{
			if (UseEncoding)
			{
				#region 启用编码模式时使用正则表达式和自动转码模式寻找

				ArrayList Ray = new ArrayList();
				// Every run of word characters directly before an '=' in the Url is taken as a key
				// and decoded.
				IEnumerator EnumMc = Regex.Matches(Url, @"(?<Path>\w*)=").GetEnumerator();

				while (EnumMc.MoveNext())
				{
					Match Mc = (Match)EnumMc.Current;
					Ray.Add(Decode(Mc.Result("$1")));
				}

				return EE.E(Ray.ToArray());
				#endregion
			}
			else
				#region 不启用编码模式时使用原始数组的Key字符串数组
				return EE.E(parameters.Keys);
			#endregion
		}

		/// <summary>
		/// 获取查询字符串指定字段的所有值
		/// </summary>
		/// <date>2005年2月18日</date>
		public string[] GetValues(string key)
		{
			// Without encoding there is one value per key, and a missing key contributes a null
			// element.
			if (this.UseEncoding)
			{
				#region 启用编码模式时使用正则表达式和自动转码模式寻找

				key = Encode(key);
				ArrayList Ray = new ArrayList();
				// Group 2 is the value up to the next ';', which is decoded before it is
				// collected.
				IEnumerator EnumMc = Regex.Matches(Url, @"(;|^)?" + key + @"=([^;]*)").GetEnumerator();

				while (EnumMc.MoveNext())
				{
					Match Mc = (Match)EnumMc.Current;
					int TempVar = Ray.Add(Decode(Mc.Result("$2")));
				}

				return EE.E(Ray.ToArray());
				#endregion
			}
			else
				#region 不启用编码模式时使用原始数组的值
				return EE.E(new object[] { parameters[key] });
			#endregion
		}

		/// <summary>
		/// 获取查询字符串指定字段的第一个值
		/// </summary>
		/// <date>2005年2月18日</date>
		public string GetValue(string key)
		{
			String[] values = null;
			values = GetValues(key);

			// Returns null when no values were found, otherwise the first one.
			if (values == null || values.Length == 0)
				return null;

			return values[0];
		}

		/// <summary>
		/// 转换为字符串
		/// </summary>
		/// <date>2005年7月19日</date>
		public override string ToString()
		{
			return Url;
		}

		/// <summary>
		/// 初始化Hashtable
		/// </summary>
		/// <date>2005年7月19日</date>
		public void Load(IDictionary values)
		{
			// The Hashtable constructor copies the entries, so later changes to values don't reach
			// this instance; the encoded query text is not touched.
			parameters = new Hashtable(values);
		}

		#endregion

	}
}
