/*
 * Declares a callback whose onResult receives a completed response; the constraint limits R to
 * types implementing Result.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R>
         where R : global::Com.Google.Android.Gms.Common.Api.Result
    {
		void onResult(R arg_Result_1);
	}
}
