/*
 * Declares a REST-style WCF contract for status updates. GET requests return all statuses, one
 * user's statuses, one status by id, or a syndication feed, and a POST to the root adds a status.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
namespace TwitterServiceLib{
    [ServiceContract]
    public interface ITwitterService {
        [OperationContract]
        [WebGet(UriTemplate="/")]
        [AspNetCacheProfile("StatusCollection")]
        List<Status> GetStatuses();
        /// <summary>
        /// The return type is the abstract formatter, so the known-type attributes tell the
        /// serializer which concrete RSS or Atom formatters may come back.
        /// </summary>
        [WebGet(UriTemplate="feed?format={format}")]

        [ServiceKnownType(typeof(Rss20FeedFormatter))]
        [ServiceKnownType(typeof(Atom10FeedFormatter))]
        [OperationContract]
        SyndicationFeedFormatter GetStatusFeed(string format);

        [WebGet(UriTemplate="{user}")]
        [AspNetCacheProfile("StatusCollection")]
        [OperationContract]
        List<Status> GetStatusByUser(string user);
        [WebGet(UriTemplate = "status/{id}")]
        [OperationContract]
        Status GetStatus(string id);
        [WebInvoke(Method="POST", UriTemplate = "/")]
        [OperationContract]
        void PostStatus(Status status);
    }
}
