/*
 * Shows a help-box popup for each incoming cloud event. The JSON payload's "event" object may
 * carry title and message keys. Each present value goes through remote localization, and the popup
 * opens only when both localized strings are non-empty.
 */
using System;
using UnityEngine;
using CloudBuilderUnity;
using LitJson;

using TELVOVIO.Engine;

namespace TELVOVIO.ClanOfTheCloud
{
	public class CloudBuilderEventListener : CUser.CEventListener
	{
		public CloudBuilderEventListener()
		{

		}
		
	    public override void onEventReceived( String aDomain, String aJSONEvent )
		{
			JsonData JEvent = JsonMapper.ToObject( aJSONEvent );
			// The payload has to be a JSON object with an "event" member.
			JsonData lEvent = JEvent[ "event" ];

			// A missing key gives an empty string, so the localization step below is skipped for
			// it.
			string lTitle = lEvent.Keys.Contains("title") ? lEvent[ "title" ].ToString() : string.Empty;
			string lMessage = lEvent.Keys.Contains("message") ? lEvent[ "message" ].ToString() : string.Empty;

			string lLocalizedTitle = string.Empty;
			string lLocalizedMessage = string.Empty;

			if( !StringExtensions.IsNullOrEmpty( lTitle ) )
			{
				lLocalizedTitle = LocalizationManager.Instance.GetRemoteLocalization( lTitle );
			}

			if( !StringExtensions.IsNullOrEmpty( lMessage ) )
			{
				lLocalizedMessage = LocalizationManager.Instance.GetRemoteLocalization( lMessage );
			}

			// Both strings are required, so an event with a title but no message shows nothing.
			if( !StringExtensions.IsNullOrEmpty( lLocalizedTitle ) && !StringExtensions.IsNullOrEmpty( lLocalizedMessage ) )
			{
				PopUpTools.CreateHelpBox( lLocalizedTitle, lLocalizedMessage, true, null );
			}
		}
		
		//! This method will be called when an event launched by the client was failed
	    public override void onEventError( CloudBuilderUnity.eErrorCode aErrorCode, String aDomain, String aJSONResult )
		{
		}
	}
}
