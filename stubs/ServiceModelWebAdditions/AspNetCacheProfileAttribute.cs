// Stand-in for System.ServiceModel.Web.AspNetCacheProfileAttribute, which Mono's System.ServiceModel.Web
// lacks: after the operation it marks the reply cacheable (an Expires header) for the duration of the
// named output cache profile (system.web/caching/outputCacheSettings in Web.config).
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Net;
using System.Web.Configuration;

namespace System.ServiceModel.Web
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AspNetCacheProfileAttribute : Attribute, IOperationBehavior
    {
        public AspNetCacheProfileAttribute(string cacheProfileName)
        {
            CacheProfileName = cacheProfileName;
        }

        public string CacheProfileName { get; private set; }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = new CachingInvoker(CacheProfileName, dispatchOperation.Invoker);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        class CachingInvoker : IOperationInvoker
        {
            string profileName;
            IOperationInvoker invoker;

            public CachingInvoker(string profileName, IOperationInvoker invoker)
            {
                this.profileName = profileName;
                this.invoker = invoker;
            }

            public bool IsSynchronous
            {
                get { return true; }
            }

            public object[] AllocateInputs()
            {
                return invoker.AllocateInputs();
            }

            /// <summary>
            /// This stub only sets an Expires header, Duration seconds from now (a Duration of 60
            /// gives now plus one minute, in RFC 1123 form). The .NET attribute hands the reply to
            /// ASP.NET output caching with the whole profile, so its location, vary-by and
            /// server-side caching take no effect here.
            /// </summary>
            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                object result = invoker.Invoke(instance, inputs, out outputs);
                var settings = (OutputCacheSettingsSection)WebConfigurationManager.GetSection("system.web/caching/outputCacheSettings");
                OutputCacheProfile profile = settings.OutputCacheProfiles[profileName];
                if (profile == null)
                    throw new InvalidOperationException("No output cache profile named " + profileName);
                DateTime expires = DateTime.UtcNow.AddSeconds(profile.Duration);
                WebOperationContext.Current.OutgoingResponse.Headers[HttpResponseHeader.Expires] = expires.ToString("R");
                return result;
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                throw new NotSupportedException();
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                throw new NotSupportedException();
            }
        }
    }
}
