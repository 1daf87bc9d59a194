/*
 * Turns a raw HTTP status string into a localized message. It searches the status, lowercased, for
 * known network error phrases and looks up a text key built from the first phrase it finds.
 */
using System;
using System.Collections.Generic;

namespace Samurai.Network
{
	public static class cClientErrorCode
	{
		public static readonly List< string > ERROR_CODE = new List<string>()
		{
			"host not found",
			"could not resolve host",
			"couldn't connect to host"
		};

		public static string GetErrorCodeInfo( string status )
		{
			foreach( var errorCode in ERROR_CODE )
			{
				if( status.ToLower().IndexOf( errorCode ) != -1 )
				{
					var errorMessage = App.Text.Get( "HttpErrorCode_" + errorCode.ToLower() );
					if( errorMessage != null && errorMessage != string.Empty )
					{
						return errorMessage;
					}
					else
					{
						return errorCode;
					}
				}
			}

			// When no phrase matches, returns the text for the first phrase, without the
			// raw-phrase fallback that matches get.
			return App.Text.Get( "HttpErrorCode_" + ERROR_CODE[ 0 ].ToLower() );
		}
	}
}
