/*
 * Declares cloud-saved preference types built on CloudOnce's persistence base classes. Each
 * constructor passes the key, the defaults and the DataManager get and set delegates to the base
 * class. It then registers the key with DataManager and calls Load, so the instance holds the
 * stored value once construction ends.
 */
using UnityEngine;

using Trollpants.CloudOnce.CloudData;
using Trollpants.CloudOnce.Internal;

namespace Trollpants.CloudOnce.CloudPrefs
{
	public sealed class CloudBool : PersistentValue<bool>
	{
		/// <summary>
		/// This overload uses the given value as both the current value and the default.
		/// </summary>
		public CloudBool(string key, PersistenceType persistenceType, bool value = false):base(key, persistenceType, value, value, DataManager.GetBool, DataManager.SetBool)
		{
			// Registration comes before Load, so DataManager already knows the key when Load reads
			// it.
			DataManager.InitializeBool(key, persistenceType, value, value);
			Load();
		}

		public CloudBool(string key, PersistenceType persistenceType, bool value, bool defaultValue) : base(key, persistenceType, value, defaultValue, DataManager.GetBool, DataManager.SetBool)
		{
			DataManager.InitializeBool(key, persistenceType, value, defaultValue);
			Load();
		}
	}

	public sealed class CloudCurrencyFloat : PersistentCurrency
	{
		/// <summary>
		/// Passes allowNegative to PersistentCurrency and uses defaultValue 0 unless told
		/// otherwise.
		/// </summary>
		public CloudCurrencyFloat(string key, float defaultValue = 0f, bool allowNegative = false):base(key, defaultValue, allowNegative, DataManager.GetCurrencyValues, DataManager.SetCurrencyValues)
		{
			DataManager.InitializeCurrency(key);
			Load();
		}
	}
}
