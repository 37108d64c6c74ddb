using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Lazily created singleton; calls that go through InitializeInstance build it and load every
/// language on first use.
/// </summary>
public class Localizer
{
	private Dictionary<string, Dictionary<string, string>>	strings;
	private Dictionary<string, string>					currentStrings;
	private Dictionary<string, string>					currentSpecs;
	/// <summary>
	/// Captures the text between "${" and the first "}", so "${Menu/Play}" looks up "Menu/Play".
	/// </summary>
	private Regex										substitutionRegex = new Regex(@"\$\{(?<token>[^\}]*)\}");
	private MatchEvaluator							substitutionEvaluator = new MatchEvaluator(
		SubstitutionEvaluator);

    private static Localizer instance;
	private string currentLanguage = "en";

	private Localizer()
	{
		currentSpecs				= new Dictionary<string, string>();
		currentLanguage				= "en";
	}

	private void LoadStrings()
	{
        // Read string files from Resources
		strings						= new Dictionary<string, Dictionary<string, string>>();
		foreach(UnityEngine.Object stringDef in Resources.LoadAll("Strings", typeof(TextAsset)))
		{
			XmlDocument	doc			= new XmlDocument();
			// No external DTDs or entities are resolved while parsing the language files.
			doc.XmlResolver			= null;
			TextAsset	text		= (TextAsset)stringDef;
			doc.LoadXml(text.text);

			LoadLanguageFromXml(doc);
		}

		// Also load any language packs embedded in the assemblies
		// This allows us to override any non-English language with a different
		// translation after the game is released
		LoadEmbeddedLanguages();
	}

	public static bool UseMetric
	{
		get
		{
			InitializeInstance();
			// Any language other than "en" counts as metric, including the empty tag used when no
			// English exists.
			return instance.currentLanguage != "en";
		}
	}

	public static Dictionary<string, string> Strings
	{
		get
		{
			InitializeInstance();
			return instance.currentStrings;
		}
	}

	private void Refresh()
	{
		// Spec filtering happens at load time, so the files are re-read before selecting and
		// expanding.
		LoadStrings();
		SelectLanguage(currentLanguage);
		// Tokens are expanded once per reload, in place, in the dictionary that strings also
		// holds.
		translateStrings();
	}

	private void translateStrings()
	{
		// Copy first, because assigning into a dictionary while enumerating it throws.
		List<KeyValuePair<string, string>> stringList = new List<KeyValuePair<string, string>>();
		foreach(KeyValuePair<string, string> kvp in currentStrings)
		{
			stringList.Add(kvp);
		}
		foreach(KeyValuePair<string, string> kvp in stringList)
		{
			currentStrings[kvp.Key] = translate(kvp.Value);
		}
	}

	public void LoadLanguageFromXml(XmlDocument doc)
	{
		XmlElement		el			= doc["strings"];
		string			lang		= el.Attributes["lang"].Value;
		// Several files may share a lang; their keys merge, and later loads overwrite earlier
		// ones, so embedded packs win over Resources.
		if(strings.ContainsKey(lang) == false)
		{
			strings[lang]			= new Dictionary<string, string>();
		}

		Dictionary<string, string>	locStrings	= strings[lang];

		// Iterate through all the strings in the language pack
		// Take note that <string> items can be specialized to match certain specs.
		// If the spec doesn't match, we skip that string
		foreach(XmlNode node in el.ChildNodes)
		{
			if(node.Name == "item")
			{
				bool	specsMatch	= true;
				// An item with a spec-X attribute loads only when currentSpecs holds X with
				// exactly that value; items without spec attributes always load.
				for(int i = 0; i < node.Attributes.Count; i++)
				{
					XmlAttribute attrib		= node.Attributes[i];
					if(attrib.Name.StartsWith("spec-"))
					{
						// Substring(5) drops the "spec-" prefix.
						if( currentSpecs.ContainsKey(attrib.Name.Substring(5)) == false ||
							currentSpecs[attrib.Name.Substring(5)] != attrib.Value)
						{
							specsMatch		= false;
						}
					}
				}
				if(specsMatch)
				{
					string	key				= node.Attributes["key"].Value;
					string	value			= node.InnerText;

					locStrings[key]			= value;
				}
			}
		}
	}

	public void LoadEmbeddedLanguages()
	{
		// I know this is weird.  It is "the .NET way."
		// Iterate through all assemblies currently loaded into the app.
		foreach(Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			// Get all the embedded resources in the assembly.
			foreach(string name in asm.GetManifestResourceNames())
			{
				// Is this XML file (hopefully) a luanguage pack?
				if(name.EndsWith(".xml"))
				{
					StreamReader	reader	= new StreamReader(asm.GetManifestResourceStream(name));
					XmlDocument		doc		= new XmlDocument();
					doc.XmlResolver			= null;
					doc.Load(reader);
					reader.Close();
					// Embedded XML without a <strings> root is ignored.
					if(doc["strings"] != null)
					{
						LoadLanguageFromXml(doc);
					}
				}
			}
		}
	}

	private void Register(string lang, string key, string value)
	{
		if(strings.ContainsKey(lang) == false)
		{
			strings[lang]			= new Dictionary<string, string>();
		}
		strings[lang][key]			= value;
	}

	public static void RegisterString(string lang, string key, string value)
	{
		InitializeInstance();
		instance.Register(lang, key, value);
	}

	private static void InitializeInstance()
	{
		if(instance == null)
		{
			instance = new Localizer();
			instance.Refresh();
		}
	}

	public static void SelectLanguage(string tag)
	{
		InitializeInstance();

		// Falls back to English, then to an empty table, so currentStrings is never null after
		// this.
		if(instance.strings.ContainsKey(tag))
		{
			instance.currentStrings	= instance.strings[tag];
			instance.currentLanguage	= tag;
		}
		// Read language - if exists, try to load strings for it
		else if(instance.strings.ContainsKey("en"))
		{
			// or try to load english, if not
			instance.currentStrings	= instance.strings["en"];
			instance.currentLanguage	= "en";
		}
		else
		{
			// otherwise, make an empty list.
			instance.currentStrings	= new Dictionary<string, string>();
			instance.currentLanguage	= "";
		}
	}

	public static bool HasString(string token)
	{
		InitializeInstance();
		return instance.currentStrings.ContainsKey(token);
	}

	private static string translate(string input)
	{
		return instance.substitutionRegex.Replace(input, instance.substitutionEvaluator);
	}

	public static string Translate(string input)
	{
		InitializeInstance();
		return translate(input);
	}

	private static string SubstitutionEvaluator(Match m)
	{
		string	outString;
		if(Application.platform == RuntimePlatform.Android ||
		   Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// On mobile a "token/mobile" entry takes priority over the plain token.
			if(instance.currentStrings.TryGetValue(m.Groups["token"].Value + "/mobile", out outString))
			{
				return outString;
			}
		}
		if(instance.currentStrings.TryGetValue(m.Groups["token"].Value, out outString))
		{
			return outString;
		}
		// Unknown tokens are left verbatim, braces included.
		return m.Value;
	}

	/// <summary>
	/// Changing a spec reloads and re-expands all languages.
	/// </summary>
	public static void Specialize(string specName, string value)
	{
		InitializeInstance();
		instance.currentSpecs[specName]	= value;
		// something changed - we need to reload.
		instance.Refresh();
	}
}
