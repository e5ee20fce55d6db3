using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;


namespace BridaFen
{
	/// <summary>
	/// <para>アサーション処理を定義したクラスです。</para>
	/// <para>全てのメソッドが <see cref="System.Diagnostics.ConditionalAttribute" /> を設定しているため、 <c>ASSERT</c> というシンボルの有無でアサーション処理がコンパイルされるかどうかが決まります。</para>
	/// <para>ただし、デフォルトでは設定がないため、アサーションが使いたい場合は、 <strong>「Edit」−「Project Settings」−「Player」−「Other Settings」+「ScriptingDefineSymbols」−「Android, iPhone」に 「ASSERT」を設定する必要があります。</strong></para>
	/// <para>アサーションが失敗した場合は、 <c>Assertion failed: &#60;message&#62;</c> というエラーログを出力した後、 <see cref="System.Exception" /> が発生します。</para>
	/// </summary>
	public static class Assert
	{
		/// <summary>
		/// 指定した配列が条件を満たしているかどうかを判定するアサーションです。
		/// </summary>
		/// <typeparam name="T">ジェネリックのタイプ</typeparam>
		/// <param name="needles">
		/// 含んでいるか確認する値のリスト
		/// </param>
		/// <param name="haystack">
		/// 含んでいるか確認するリスト
		/// </param>
		[Conditional("ASSERT")]
		public static void ContainsAll<T>(ICollection<T> needles, ICollection<T> haystack)
		{
			Assert.NotNull(haystack);
			Assert.NotNull(needles);
			// Stops at the first missing needle, because True throws. Each needle costs one
			// haystack.Contains lookup.
			foreach(T needle in needles) {
				Assert.True(haystack.Contains(needle), string.Format("The needle: {0} was not found on the haystack",needle));
			}
		}

		/// <summary>
		/// 渡されたオブジェクトが String もしくは ICollection かどうかと、条件を満たしているか(Count&gt;0)を判断してるかどうかを判定するアサーションです。
		/// </summary>
		/// <param name="o">
		/// 判断対象のオブジェクト
		/// </param>
		[Conditional("ASSERT")]
		public static void NotNullOrEmpty(object o)
		{
			// Same check with a default message.
			Assert.NotNullOrEmpty(o, "String/ICollection can't be null or empty");
		}

		/// <summary>
		/// 渡されたオブジェクトが String もしくは ICollection かどうかと条件を満たしているか(Count&gt;0)を判断してるかどうかを判定するアサーションです。
		/// <para>ログのメッセージは、引数で指定します</para>
		/// </summary>
		/// <param name="o">
		/// 判断対象のオブジェクト
		/// </param>
		/// <param name="message">ログに出力するメッセージ</param>
		[Conditional("ASSERT")]
		public static void NotNullOrEmpty(object o, string message)
		{
			Assert.NotNull(o, message);
			// Strings are tested first. Any object that is neither a string nor an ICollection
			// fails with its type name.
			string s = o as string;
			if(s != null)
			{
				Assert.True(!String.IsNullOrEmpty(s), message);
				return;
			}
			ICollection c = o as ICollection;
			if(c != null)
			{
				Assert.True(c.Count > 0, message);	
				return;
			}
			Assert.True(false, "Object given is not an string or ICollection. Type: " + o.GetType().Name);
		}

		/// <summary>
		/// 渡されたオブジェクトがnullかどうかを判定するアサーションです。
		/// </summary>
		/// <param name="o">
		/// 判断対象のオブジェクト
		/// </param>
		[Conditional("ASSERT")]
		public static void NotNull(object o)
		{
			Assert.NotNull(o, "Object can't be null");
		}

		/// <summary>
		/// 渡されたオブジェクトがnullかどうかを判定するアサーションです。
		/// <para>ログのメッセージは、引数で指定します</para>
		/// </summary>
		/// <param name="o">
		/// 判断対象のオブジェクト
		/// </param>
		/// <param name="message">ログに出力するメッセージ</param>
		[Conditional("ASSERT")]
		public static void NotNull(object o, string message)
		{
			// All overloads end up in True(bool, string), so a failure is always logged and then
			// thrown.
			Assert.True(o != null, message);
		}

		/// <summary>
		/// 指定した条件を満たしているかどうかを判定するアサーションです。
		/// </summary>
		/// <param name="test">
		/// 条件式
		/// </param>
		[Conditional("ASSERT")]
		public static void True(bool test)
		{
			Assert.True(test, "The test didn't eval to true");
		}

		/// <summary>
		/// 指定した条件を満たしているかどうかを判定するアサーションです。
		/// <para>ログのメッセージは、引数で指定します</para>
		/// </summary>
		/// <param name="test">
		/// 条件式
		/// </param>
		/// <param name="message">ログに出力するメッセージ</param>
		[Conditional("ASSERT")]
		public static void True(bool test, string message)
		{
			if(!test)
			{
				// Logs before throwing, so the message reaches the log even if the exception is
				// caught.
				Log.Error("Assertion failed: {0}", new object[]{message});
				throw new System.Exception(message);
			}
		}
	}
}
