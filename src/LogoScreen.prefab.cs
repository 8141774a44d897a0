/*
 * A settings asset keeps one app key and secret record for each value of the deployment
 * environment enum, then picks the record whose environment matches the selected
 * deploymentEnvironment. The constructor fills the list, the lookup property scans it, and the key
 * and secret properties read through that lookup, throwing when no record matches.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CloudBuilderParameters : TELVOVIO.Engine.BaseScriptableObject
{

	public TELVOVIO.ClanOfTheCloud.CloudBuilderManager.eApplicationEnvironment deploymentEnvironment;
	public List<CotcAppEnvironmentInfos> appInfos = new List<CotcAppEnvironmentInfos>();

	public CloudBuilderParameters()
	{
		// Adds one record per enum value, in declaration order, so a freshly built asset has an
		// entry for every environment.
		foreach(TELVOVIO.ClanOfTheCloud.CloudBuilderManager.eApplicationEnvironment env in System.Enum.GetValues(typeof(TELVOVIO.ClanOfTheCloud.CloudBuilderManager.eApplicationEnvironment)))
		{
			appInfos.Add(new CotcAppEnvironmentInfos(env));
		}
	}

	public CotcAppEnvironmentInfos CotcAppEnvironmentInfos
	{
		get
		{
			// Linear scan returning the first match, so if two records share an environment only
			// the earlier one is ever used.
			foreach(CotcAppEnvironmentInfos info in appInfos)
			{
				if (info.environment == deploymentEnvironment)
					return info;
			}
			return null;
		}
	}

	public string uniqueCotcAppKey
	{
		get
		{
			// The lookup property runs its scan on each access, so this getter scans the list
			// twice when a record exists.
			if (CotcAppEnvironmentInfos != null)
				return CotcAppEnvironmentInfos.uniqueCotcAppKey;
			throw new System.Exception("COTC app key not found");
		}
	}

	public string uniqueCotcAppSecret
	{
		get
		{
			if (CotcAppEnvironmentInfos != null)
				return CotcAppEnvironmentInfos.uniqueCotcAppSecret;
			throw new System.Exception("COTC app secret not found");
		}
	}

	public bool allowUsingFacebook = true;
	public bool allowAutoResume;
	public bool forceFacebookSdk = true;
	public int connectTimeout = 5;
	public int httpTimeout = 5;
	public bool disactiveRegisterForNotification;
	public bool httpVerbose;

}

[System.Serializable]
public class CotcAppEnvironmentInfos
{
	public CotcAppEnvironmentInfos(TELVOVIO.ClanOfTheCloud.CloudBuilderManager.eApplicationEnvironment env)
	{
		environment = env;
		// The name is copied once here and does not follow later changes to the environment field.
		environmentName = environment.ToString();
	}
	public TELVOVIO.ClanOfTheCloud.CloudBuilderManager.eApplicationEnvironment environment;
	[HideInInspector]
	public string environmentName = string.Empty;
	public string uniqueCotcAppKey = string.Empty;
	public string uniqueCotcAppSecret = string.Empty;
}
