/*
 * Wraps a MessageRegistry.Message in request and response types for InstancedAsyncQueue;
 * ProcessRequest copies that message into the response unchanged.
 */
using System.Net.Sockets;

using Thrift.Protocol;
using Thrift.Transport;

using TaltaDor;

public class ReceiverQueue : InstancedAsyncQueue<ReceiverQueue, ReceiverQueue.Request, ReceiverQueue.Response> {
    public class Request : BaseRequest {
        public MessageRegistry.Message message;
    }

    public class Response : BaseResponse {
        public MessageRegistry.Message message;
    }

    public ReceiverQueue() { }

    protected override void ProcessRequest(Request request, Response response) {
        response.message = request.message;
    }
}
