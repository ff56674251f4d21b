/*
 * Base Nancy module whose route registration methods are public overrides that pass every argument
 * unchanged to NancyModule. Subclasses such as WaiterModule therefore register GET, POST, DELETE,
 * PATCH and PUT routes exactly as with Nancy itself.
 */
using System;
using Nancy;

namespace Get.Component.WebServerComponent
{
    public class WebServerComponentModule : NancyModule
    {
        /// <summary>
        /// When given, condition is evaluated against the request context to decide whether the
        /// route matches, and name labels the route; both default to null.
        /// </summary>
        public override void Get<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null,
            string name = null)
        {
            base.Get<T>(path, action, condition, name);
        }

        public override void Post<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null,
            string name = null)
        {
            base.Post<T>(path, action, condition, name);
        }

        public override void Delete<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null,
            string name = null)
        {
            base.Delete<T>(path, action, condition, name);
        }

        public override void Patch<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null,
            string name = null)
        {
            base.Patch<T>(path, action, condition, name);
        }

        public override void Put<T>(string path, Func<dynamic, T> action, Func<NancyContext, bool> condition = null,
            string name = null)
        {
            base.Put<T>(path, action, condition, name);
        }
    }
}
