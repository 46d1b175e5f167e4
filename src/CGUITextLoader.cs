/*
 * Looks up UI text rows by ID through the CStaticDownload singleton and returns column 1, with '#'
 * turned into a full-width comma and '@' into a line break. GetText returns that string as it is.
 * GetTextS also fills each "%s" marker with an argument, in order. Both return an empty string
 * when the ID has no row or the server version is not SIMPLE_CHINESE.
 */
using System;


using UnityEngine;
using XLua;



[Hotfix]
[LuaCallCSharp]
public class CGUITextLoader : CBaseLoader
{

	private string m_szSimpleChinese;



	public string GetSimpleChinese()

	{

		// Example: "A#B@C" becomes "A，B\nC". The result is also kept in m_szSimpleChinese.
		this.m_szSimpleChinese = this.list[1];

		this.m_szSimpleChinese = this.m_szSimpleChinese.Replace("#", "，");

		this.m_szSimpleChinese = this.m_szSimpleChinese.Replace("@", "\n");

		return this.m_szSimpleChinese;

	}



	public static string GetText(uint uiID)

	{

		CGUITextLoader staticInfo = SingletonObject<CStaticDownload<CGUITextLoader>>.GetInst().GetStaticInfo(uiID);

		if (staticInfo == null)

		{

			return string.Empty;

		}

		string result = string.Empty;

		switch (ClientConfig.SERVER_VERSION)

		{

		case eSERVER_VERSION.SIMPLE_CHINESE:

			result = staticInfo.GetSimpleChinese();

			break;

		}

		return result;

	}



	public static string GetTextS(uint uiID, params object[] args)

	{

		CGUITextLoader staticInfo = SingletonObject<CStaticDownload<CGUITextLoader>>.GetInst().GetStaticInfo(uiID);

		if (staticInfo == null)

		{

			return string.Empty;

		}

		string text = string.Empty;

		switch (ClientConfig.SERVER_VERSION)

		{

		case eSERVER_VERSION.SIMPLE_CHINESE:

			text = staticInfo.GetSimpleChinese();

			break;

		}


		string[] separator = new string[]

		{

			"%s"

		};

		// Argument i is appended to piece i, so "Get %s gold" with 50 splits into "Get " and "
		// gold" and rejoins as "Get 50 gold". Markers without an argument just vanish, and there
		// must be no more arguments than pieces.
		string[] array = text.Split(separator, StringSplitOptions.None);

		for (int i = 0; i < args.Length; i++)

		{

			string text2 = args[i].ToString();

			array[i] += text2;

		}

		text = string.Empty;

		for (int j = 0; j < array.Length; j++)

		{

			text += array[j];

		}

		return text;

	}

}
