/*
 * Pairs a platform login type with an on/off flag.
 */
using Summoner;

public class LoginSdkType
{
    public PlatformLoginType loginSdkType;
    public bool open;
}
