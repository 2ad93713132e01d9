// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the result types handed to callbacks. A result
// is built from its raw JSON text (ResultContainer), as the SDK does.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
        IEnumerable<string> To { get; }
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
        string Ref { get; }
    }

    /// <summary>The raw answer of a call: its JSON text and, when it is a JSON object, that object.</summary>
    public class ResultContainer
    {
        public ResultContainer(string result)
        {
            RawResult = result;
            ResultDictionary = MiniJSON.Json.Deserialize(result) as IDictionary<string, object>;
        }

        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
    }

    public abstract class ResultBase : IResult
    {
        protected ResultBase(ResultContainer container)
        {
            RawResult = container.RawResult;
            ResultDictionary = container.ResultDictionary ?? new Dictionary<string, object>();
            object value;
            if (ResultDictionary.TryGetValue("error", out value) && value != null)
                Error = value is IDictionary<string, object> && ((IDictionary<string, object>)value).ContainsKey("message")
                    ? ((IDictionary<string, object>)value)["message"] as string
                    : value.ToString();
            if (ResultDictionary.TryGetValue("cancelled", out value) && value is bool)
                Cancelled = (bool)value;
        }

        public string Error { get; protected set; }
        public IDictionary<string, object> ResultDictionary { get; protected set; }
        public string RawResult { get; protected set; }
        public bool Cancelled { get; protected set; }

        public override string ToString()
        {
            return GetType().Name + ": " + RawResult;
        }
    }

    public class LoginResult : ResultBase, ILoginResult
    {
        public LoginResult(ResultContainer container) : base(container)
        {
            AccessToken = AccessToken.FromDictionary(ResultDictionary);
        }

        public AccessToken AccessToken { get; private set; }
    }

    public class GraphResult : ResultBase, IGraphResult
    {
        public GraphResult(ResultContainer container) : base(container)
        {
            ResultList = MiniJSON.Json.Deserialize(container.RawResult) as IList<object>;
        }

        public IList<object> ResultList { get; private set; }
        /// <summary>
        /// Texture is always null in this stub. In the Facebook SDK, a Graph request whose response
        /// is an image gives that image here.
        /// </summary>
        public Texture2D Texture { get { return null; } }
    }

    public class AppRequestResult : ResultBase, IAppRequestResult
    {
        public AppRequestResult(ResultContainer container) : base(container)
        {
            object value;
            var to = new List<string>();
            if (ResultDictionary.TryGetValue("to", out value) && value is IEnumerable<object>)
            {
                foreach (object id in (IEnumerable<object>)value)
                    to.Add(id as string);
            }
            To = to;
        }

        public IEnumerable<string> To { get; private set; }
    }

    public class PayResult : ResultBase, IPayResult
    {
        public PayResult(ResultContainer container) : base(container)
        {
            object value;
            if (ResultDictionary.TryGetValue("error_code", out value) && value is long)
                ErrorCode = (long)value;
        }

        public long ErrorCode { get; private set; }
    }

    public class AppLinkResult : ResultBase, IAppLinkResult
    {
        public AppLinkResult(ResultContainer container) : base(container)
        {
            object value;
            Url = ResultDictionary.TryGetValue("url", out value) ? value as string : null;
            TargetUrl = ResultDictionary.TryGetValue("target_url", out value) ? value as string : null;
            Ref = ResultDictionary.TryGetValue("ref", out value) ? value as string : null;
        }

        public string Url { get; private set; }
        public string TargetUrl { get; private set; }
        public string Ref { get; private set; }
    }
}
