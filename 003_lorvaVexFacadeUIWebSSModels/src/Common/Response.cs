namespace lorvaVex.Facade.UI.Web.SS.Models.Common
{
    /// <summary>
    /// A JSON answer: whether the action worked and its message.
    /// </summary>
    public class Response<TSuccess, TMessage>
    {
        public Response(TSuccess success, TMessage message)
        {
            Success = success;
            Message = message;
        }

        public TSuccess Success { get; }
        public TMessage Message { get; }
    }

    /// <summary>
    /// A JSON answer with a third value, such as the request behaviour the action was given.
    /// </summary>
    public class Response<TSuccess, TMessage, TBehavior> : Response<TSuccess, TMessage>
    {
        public Response(TSuccess success, TMessage message, TBehavior behavior) : base(success, message)
        {
            Behavior = behavior;
        }

        public TBehavior Behavior { get; }
    }
}
