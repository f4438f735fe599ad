// Stand-in for the part of WebHttpBehavior that Mono's System.ServiceModel.Web lacks: a WebFaultException
// reaches the client as its HTTP status code (any other error as a bare 500: Mono fails to write the
// fault), an operation that returns a SyndicationFeedFormatter answers with the feed itself, and a void
// operation answers with no body. Web.config names it <webHttpPlus/> in place of <webHttp/>.
using System;
using System.IO;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using System.Xml;

namespace ServiceModelWebAdditions
{
    public class WebHttpPlusBehavior : WebHttpBehavior, IErrorHandler
    {
        protected override IDispatchMessageFormatter GetReplyDispatchFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            Type type = operationDescription.SyncMethod.ReturnType;
            if (type == typeof(void) || typeof(SyndicationFeedFormatter).IsAssignableFrom(type))
                return new ReplyFormatter();
            return base.GetReplyDispatchFormatter(operationDescription, endpoint);
        }

        protected override void AddServerErrorHandlers(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            base.AddServerErrorHandlers(endpoint, endpointDispatcher);
            endpointDispatcher.ChannelDispatcher.ErrorHandlers.Add(this);
        }

        public bool HandleError(Exception error)
        {
            return error is WebFaultException;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            var webFault = error as WebFaultException;
            fault = EmptyReply(version, webFault != null ? webFault.StatusCode : HttpStatusCode.InternalServerError);
        }

        // An empty body must not be written at all: Mono's ASP.NET response stream refuses it.
        static Message EmptyReply(MessageVersion version, HttpStatusCode statusCode)
        {
            Message reply = Message.CreateMessage(version, null);
            var response = new HttpResponseMessageProperty { StatusCode = statusCode, SuppressEntityBody = true };
            reply.Properties.Add(HttpResponseMessageProperty.Name, response);
            return reply;
        }

        class ReplyFormatter : IDispatchMessageFormatter
        {
            public void DeserializeRequest(Message message, object[] parameters)
            {
                throw new NotSupportedException();
            }

            public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
            {
                if (result == null)
                    return EmptyReply(messageVersion, HttpStatusCode.OK);
                var stream = new MemoryStream();
                using (XmlWriter writer = XmlWriter.Create(stream))
                    ((SyndicationFeedFormatter)result).WriteTo(writer);
                stream.Position = 0;
                return Message.CreateMessage(messageVersion, null, XmlReader.Create(stream));
            }
        }
    }

    public class WebHttpPlusElement : BehaviorExtensionElement
    {
        public override Type BehaviorType
        {
            get { return typeof(WebHttpPlusBehavior); }
        }

        protected override object CreateBehavior()
        {
            return new WebHttpPlusBehavior();
        }
    }
}
