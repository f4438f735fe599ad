/*
 * Implements the status contract over an in-memory list seeded with five rows. Because the service
 * runs as a single instance, the list and the id counter live as long as the service does, and
 * every request reads or changes the same data. Reads filter that list, posting appends to it, and
 * the feed operation projects it into syndication items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
namespace TwitterServiceLib {
    public class Status {
        public string Id;
        public DateTime Created;
        public string Username;
        public string Text;
    }
    [ServiceBehavior(InstanceContextMode =
InstanceContextMode.Single)]
    [AspNetCompatibilityRequirements(RequirementsMode =
        AspNetCompatibilityRequirementsMode.Allowed)]
    public class TwitterService : ITwitterService {
        //  1, 2, 3, 4, 5 synthetic status rows
        List<Status> statusdb = new List<Status> {
            new Status
            { Id = "1", Created = System.DateTime.Now, Username
                = "alice", 
                Text="Having dinner with Bob in China town."
            },
            new Status
            { Id = "2", Created = System.DateTime.Now, Username
                = "alice", 
                 Text="Getting ready for my Web 2.0 + WCF talk"
            },
            new Status
            { Id = "3", Created = System.DateTime.Now, Username
                = "bob", 
                 Text="Walking back from China Town"
            },
            new Status
            { Id = "4", Created = System.DateTime.Now, Username
                = "bob", 
                Text="Prepping demos for ASP.NET post-con workshop"
            },
            new Status
            { Id = "5", Created = System.DateTime.Now, Username
                = "alice", 
                Text="Looking at the X61 vs the equiv Dell"
            }
        };
        /// <summary>
        /// Next id to hand out. It starts after the five seeded ids, so the first post gets "6" and
        /// leaves 7 here.
        /// </summary>
        int id = 6;
        public List<Status> GetStatuses()
        {
            return statusdb;
        }
        public List<Status> GetStatusByUser(string name) {
            // The user name "foo" is rejected with HTTP 403. Any other name is matched
            // case-insensitively, and rows with a null user name are skipped.
            if (name == "foo")
                throw new WebFaultException(HttpStatusCode.Forbidden);
            return statusdb.FindAll((Status s)=>
                s.Username != null && s.Username.ToLower().Equals(name.ToLower()));
        }
        public Status GetStatus(string id) {
            // Exact, case-sensitive id match; yields null when no row has that id.
            return statusdb.Find((Status s) => s.Id.Equals(id));
        }
        public void PostStatus(Status status) {
            // Any id or creation time the client sent is overwritten with server values.
            status.Id = (id++).ToString();
            status.Created = System.DateTime.Now;
            statusdb.Add(status);
        }
        public SyndicationFeedFormatter GetStatusFeed(string format) {
            List<Status> updates = GetStatuses();
            SyndicationFeed feed = new SyndicationFeed("Lanvotra Twitter Feed",
                "A Twitter-like feed of status updates", null) {
                Items = from s in updates select new SyndicationItem
                {Id = s.Id, Title = new TextSyndicationContent(s.Text),
                    Content = new TextSyndicationContent
                    (String.Format("by {0} at {1}", s.Username, s.Created))
                }
            };
            // Only the exact lowercase string "rss" selects RSS 2.0. Anything else, including a
            // missing format, gets Atom 1.0.
            if ("rss".Equals(format))
                return new Rss20FeedFormatter(feed);
            else
                return new Atom10FeedFormatter(feed);
        }
    }
}
