// Stand-in for the CloudOnce plug-in's cloud data (Trollpants.CloudOnce.CloudData and
// .Internal.DataManager), written from the game's calls in src/Trollpants/CloudOnce (CloudPrefs,
// CloudVariables). DataManager keeps each key's value with the time it was set on this device; a
// cloud load takes the cloud's value where it is newer (PersistenceType.Latest) and every
// persistent value then reloads. Values live in memory: the game keeps its own local save.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Trollpants.CloudOnce.CloudData
{
	public enum PersistenceType { Latest }

	public class PersistentValue<T>
	{
		private readonly Func<string, T> m_getter;
		private readonly Action<string, T> m_setter;
		private T m_value;

		protected PersistentValue(string key, PersistenceType persistenceType, T value, T defaultValue, Func<string, T> getter, Action<string, T> setter)
		{
			Key = key;
			DefaultValue = defaultValue;
			m_value = value;
			m_getter = getter;
			m_setter = setter;
			Internal.DataManager.Reloaded += Load;
		}

		public string Key { get; private set; }

		public T DefaultValue { get; private set; }

		public T Value
		{
			get { return m_value; }
			set
			{
				m_value = value;
				m_setter(Key, value);
			}
		}

		public void Load()
		{
			m_value = m_getter(Key);
		}
	}

	public sealed class PersistentString : PersistentValue<string>
	{
		public PersistentString(string key, PersistenceType persistenceType, string value) : base(key, persistenceType, value, value, Internal.DataManager.GetString, Internal.DataManager.SetString)
		{
			Internal.DataManager.InitializeString(key, persistenceType, value);
			Load();
		}
	}

	/// <summary>The stored amount is the change from the default, so a new device starts at the default.</summary>
	public class PersistentCurrency
	{
		private readonly Func<string, float> m_getter;
		private readonly Action<string, float> m_setter;
		private readonly bool m_allowNegative;
		private float m_value;

		protected PersistentCurrency(string key, float defaultValue, bool allowNegative, Func<string, float> getter, Action<string, float> setter)
		{
			Key = key;
			DefaultValue = defaultValue;
			m_allowNegative = allowNegative;
			m_getter = getter;
			m_setter = setter;
			m_value = defaultValue;
			Internal.DataManager.Reloaded += Load;
		}

		public string Key { get; private set; }

		public float DefaultValue { get; private set; }

		public float Value
		{
			get { return m_value; }
			set
			{
				m_value = m_allowNegative ? value : Math.Max(value, 0f);
				m_setter(Key, m_value - DefaultValue);
			}
		}

		public void Load()
		{
			m_value = DefaultValue + m_getter(Key);
		}
	}
}

namespace Trollpants.CloudOnce.Internal
{
	using CloudData;

	public static class DataManager
	{
		/// <summary>Stamp is the UTC ticks of the last set; 0 for a value never set.</summary>
		internal sealed class Item
		{
			public string Value { get; set; }
			public long Stamp { get; set; }
		}

		private static readonly Dictionary<string, Item> s_items = new Dictionary<string, Item>();

		internal static event Action Reloaded;

		private static void Initialize(string key, string value)
		{
			if (!s_items.ContainsKey(key))
				s_items[key] = new Item { Value = value };
		}

		private static string Get(string key)
		{
			Item item;
			return s_items.TryGetValue(key, out item) ? item.Value : null;
		}

		private static void Set(string key, string value)
		{
			s_items[key] = new Item { Value = value, Stamp = DateTime.UtcNow.Ticks };
		}

		public static void InitializeString(string key, PersistenceType persistenceType, string value)
		{
			Initialize(key, value);
		}

		public static string GetString(string key)
		{
			return Get(key);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static void InitializeBool(string key, PersistenceType persistenceType, bool value, bool defaultValue)
		{
			Initialize(key, value.ToString());
		}

		public static bool GetBool(string key)
		{
			return Get(key) == bool.TrueString;
		}

		public static void SetBool(string key, bool value)
		{
			Set(key, value.ToString());
		}

		public static void InitializeCurrency(string key)
		{
			Initialize(key, "0");
		}

		public static float GetCurrencyValues(string key)
		{
			float value;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
		}

		public static void SetCurrencyValues(string key, float value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Writes this device's values into a cloud save where they are newer.</summary>
		internal static void CopyNewerTo(Dictionary<string, Item> cloud)
		{
			foreach (var pair in s_items)
			{
				Item there;
				if (pair.Value.Stamp > 0 && (!cloud.TryGetValue(pair.Key, out there) || there.Stamp <= pair.Value.Stamp))
					cloud[pair.Key] = pair.Value;
			}
		}

		/// <summary>Takes a cloud save's newer values, reloads the persistent values and names the keys taken.</summary>
		internal static string[] TakeNewer(Dictionary<string, Item> cloud)
		{
			var taken = new List<string>();
			foreach (var pair in cloud)
			{
				Item here;
				if (!s_items.TryGetValue(pair.Key, out here) || here.Stamp < pair.Value.Stamp)
				{
					s_items[pair.Key] = pair.Value;
					taken.Add(pair.Key);
				}
			}
			if (taken.Count > 0 && Reloaded != null)
				Reloaded();
			return taken.ToArray();
		}
	}

	public sealed class UnifiedAchievement
	{
		public UnifiedAchievement(string internalID, string platformID)
		{
			ID = platformID;
		}

		public string ID { get; private set; }
	}

	public sealed class UnifiedLeaderboard
	{
		public UnifiedLeaderboard(string internalID, string platformID)
		{
			ID = platformID;
		}

		public string ID { get; private set; }

		public void SubmitScore(long score, Action<bool> onComplete = null)
		{
			Cloud.Leaderboards.SubmitScore(ID, score, onComplete);
		}

		public void LoadScores(Action<UnityEngine.SocialPlatforms.IScore[]> callback)
		{
			Cloud.Leaderboards.LoadScores(ID, callback);
		}
	}
}

namespace Trollpants.CloudOnce.QuickStart
{
	/// <summary>The settings a scene gives the component; Ini starts CloudOnce with them.</summary>
	public class InitializeCloudOnce : UnityEngine.MonoBehaviour
	{
		public bool cloudSaveEnabled = true;
		public bool autoSignIn = true;

		public void Ini()
		{
			Cloud.Initialize(cloudSaveEnabled, autoSignIn);
		}
	}
}
