/*
 * IWebProxy that reports every host as bypassed, so requests using it go direct, and the fixed
 * address and credentials it returns are not applied.
 */
namespace Evtelio.Client {
	using System;
	using System.Net;
	using System.ServiceModel;
	using Microsoft.Win32;
	
	public class MyProxy : System.Net.IWebProxy {
		public MyProxy() { }
		public System.Net.ICredentials Credentials {
			get {
				return new System.Net.NetworkCredential("<proxy-user>", "<proxy-password>");
			}
			// Assigned credentials are discarded.
			set {
			}
		}
		public Uri GetProxy(Uri destination) {
			return new Uri("http://localhost:808");
		}
		public bool IsBypassed(Uri host) {
			return true;
		}
	}
}
