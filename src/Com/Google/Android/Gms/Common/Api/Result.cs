/*
 * Gives an API result a getStatus accessor that returns its Status.
 */
using System.Security.Cryptography;
using Com.Google.Android.Gms.Common;
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api {
  public interface Result
  {
    Com.Google.Android.Gms.Common.Api.Status getStatus();

  }}
