// Stand-in for the Google Mobile Ad plug-in, an ad service that can't be had here: no network and no ads.
// The banner prints a line when it is shown or hidden, an interstitial loads at once, and showing it prints
// a line and closes it.
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void EventHandlerFunction ();

public enum GADBannerSize { SMART_BANNER }

public class GoogleMobileAdBanner {
	bool shown;
	public void Show () {
		if( !shown ) {
			Console.WriteLine( "ad: banner shown" );
		}
		shown = true;
	}
	public void Hide () {
		if( shown ) {
			Console.WriteLine( "ad: banner hidden" );
		}
		shown = false;
	}
}

public class GoogleMobileAdController {
	Dictionary<string, EventHandlerFunction> listeners = new Dictionary<string, EventHandlerFunction>();
	public void addEventListener( string eventName, EventHandlerFunction handler ) {
		EventHandlerFunction before;
		listeners[eventName] = listeners.TryGetValue( eventName, out before ) ? before + handler : handler;
	}
	public void dispatch( string eventName ) {
		EventHandlerFunction handler;
		if( listeners.TryGetValue( eventName, out handler ) ) {
			handler();
		}
	}
}

public static class GoogleMobileAd {
	public static GoogleMobileAdController controller = new GoogleMobileAdController();
	public static void Init( string bannersUnitId, string iosBannersUnitId ) { }
	public static GoogleMobileAdBanner CreateAdBanner( TextAnchor anchor, GADBannerSize size ) { return new GoogleMobileAdBanner(); }
	public static void SetInterstisialsUnitID( string interstitialUnitId, string iosInterstitialUnitId ) { }
	public static void LoadInterstitialAd () { controller.dispatch( "on_interstitial_ad_loaded" ); }
	public static void ShowInterstitialAd () {
		Console.WriteLine( "ad: interstitial shown" );
		controller.dispatch( "on_interstitial_ad_closed" );
	}
}
