using System;
using System.Net;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelneRix
{
	public class HTTPConnection 
	{
		Random r = new Random();
		HttpWebRequest client;
		string resultStr;
		string postStr;
		HTTPResult callback;

		static List<HTTPConnection> requests = new List<HTTPConnection>();
		static CookieContainer cookies = new CookieContainer ();
		static string PATH = "http://203.0.113.10/";
		static string APIFile = "api.php";

        public HTTPConnection (string urlStr, string method, string post, HTTPResult callbackMethod)
		{
			callback = callbackMethod;
			postStr = post;
			client = (HttpWebRequest)HttpWebRequest.Create (urlStr + "?random="+r.NextDouble()*100000);
			client.Method = "POST";

			client.ContentType = "text/json";
			client.CookieContainer = cookies;
			client.BeginGetRequestStream (GetRequestStreamCallback, client);

		}

		public static string API()
		{
			return PATH + APIFile;
		}

		private void FinishWebRequest(IAsyncResult result)
		{

			HttpWebResponse response = null;
			System.IO.StreamReader sr;
			string content;
			try {
				response = client.EndGetResponse (result) as HttpWebResponse;
				System.IO.Stream s = response.GetResponseStream ();
				sr = new System.IO.StreamReader (s);
				content = sr.ReadToEnd ();
			} catch (Exception) {
                callback (null); // no answer: the caller is told with null
                return;
			}
			sr.Dispose ();
			response.Dispose ();

			resultStr = content;
			callback (content);
		}

		private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
		{
			HttpWebRequest webRequest = (HttpWebRequest)asynchronousResult.AsyncState;   

			try {
				System.IO.Stream postStream = webRequest.EndGetRequestStream(asynchronousResult);  

				byte[] byteArray = System.Text.Encoding.UTF8.GetBytes (postStr);
				postStream.Write(byteArray,0,byteArray.Length);
				postStream.Dispose();
			} catch (Exception) {
				callback (null); // the request could not be sent
				return;
			}

			client.BeginGetResponse (FinishWebRequest, client);

		}


		public static void request(string urlStr, string method, string post, HTTPResult callback)
		{
            requests.Add (new HTTPConnection(urlStr, method, post, callback));
		}

		public string GetResult ()
		{
			return resultStr;
		}	

		public static JToken JValue(JObject obj, string property)
		{
			JToken value = null;
			obj.TryGetValue (property, out value);
			return value;
		}

        
		public static string JString(JObject obj, string property)
		{
			JToken value = null;
			obj.TryGetValue (property, out value);
			if (value == null)
				return null;

			return value.ToString ();
		}

	}


}
