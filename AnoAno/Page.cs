/*
 * Declares a string callback delegate and a struct pairing data with a StackLayout.
 */
using System;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelneRix
{
	public delegate void HTTPResult(string data);

	struct LayoutPair
	{
		public Object data;

		public StackLayout layout;
	}
}
