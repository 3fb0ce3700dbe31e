// Stand-in for the Facebook SDK for Unity (a sign-in service, not on this machine): the result
// types handed to callbacks, the callback delegate and the Graph HTTP method. A result carries the
// error message (null on success) and the raw JSON text of the answer; a sign-in, which always
// succeeds here, carries neither.
namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
        DELETE
    }

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }

        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    internal abstract class ResultBase : IResult
    {
        protected ResultBase(string error, string rawResult)
        {
            Error = error;
            RawResult = rawResult;
        }

        public string Error { get; private set; }

        public string RawResult { get; private set; }
    }

    internal sealed class LoginResult : ResultBase, ILoginResult
    {
        internal LoginResult() : base(null, null)
        {
        }
    }

    internal sealed class GraphResult : ResultBase, IGraphResult
    {
        internal GraphResult(string error, string rawResult) : base(error, rawResult)
        {
        }
    }
}
