// Facebook sign-in stand-in: Facebook's SDK and its servers can't be had here. No one is signed in
// until the host says so, and a request is printed instead of sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public enum HttpMethod { POST }

    public interface IGraphResult { }

    public delegate void FacebookDelegate<T>(T result);

    public static class FB
    {
        /// <summary>False until the host signs in; host-side settable.</summary>
        public static bool IsLoggedIn { get; set; }

        /// <summary>Prints the request that it would send.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var form = formData ?? new Dictionary<string, string>();
            Console.WriteLine($"FB.API {method} {query} " + string.Join("&", form.Select(f => f.Key + "=" + f.Value)));
        }
    }
}
