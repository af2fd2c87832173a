// Stand-in for the sign-in SDK (stubs/Funplus): the account types it signs in with.
namespace Funplus
{
    public enum FunplusAccountType
    {
        FPAccountTypeKingsGroup,
        FPAccountTypeWechat,
        FPAccountTypeFacebook,
        FPAccountTypeGooglePlus,
        FPAccountTypeGameCenter,
        FPAccountTypeVK
    }
}
