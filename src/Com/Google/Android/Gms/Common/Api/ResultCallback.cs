/*
 * A generic callback that receives a result through onResult, where the type argument must
 * implement Result.
 */
using System.Security.Cryptography;
using Com.Google.Android.Gms.Common;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
  public interface ResultCallback<R> where R : Com.Google.Android.Gms.Common.Api.Result  {
    void onResult(R arg_Result_1);
  }
}
