// Stand-in for the Amazon SimpleDB client interface of the AWS SDK (the asynchronous event API):
// AmazonSimpleDB with its OnSimpleDBResponse event, SimpleDBResponseEventHandler and ResponseEventArgs.
using System;
using Amazon.SimpleDB.Model;

namespace Amazon.SimpleDB
{
    public delegate void SimpleDBResponseEventHandler<TSender, TArgs>(TSender sender, TArgs args);

    public class ResponseEventArgs : EventArgs
    {
        public ResponseEventArgs(object response)
        {
            Response = response;
        }

        /// <summary>
        /// The answer to one request: a SelectResponse, a PutAttributesResponse, or the exception the
        /// request failed with.
        /// </summary>
        public object Response { get; private set; }
    }

    /// <summary>
    /// Each request is answered once, in the order sent, by raising OnSimpleDBResponse on a worker
    /// thread.
    /// </summary>
    public interface AmazonSimpleDB
    {
        event SimpleDBResponseEventHandler<object, ResponseEventArgs> OnSimpleDBResponse;

        void Select(SelectRequest request);

        void PutAttributes(PutAttributesRequest request);
    }
}
