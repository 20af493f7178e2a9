/*
 * Result codes for an item-edit dialog and a login dialog, each with Unknown set to -1.
 */
namespace Enums
{
    public enum ItemEditDialogResultTypes
    {
        Unknown = -1,
        SaveSuccessful = 0,
        DeleteSucessful = 1,
        Cancel = 2,
    }

    public enum LoginDialogResultTypes
    {
        Unknown = -1,
        SignInSuccessful = 0,
        CreateNewAccount = 1,
        ForgotPassword = 2,
        Cancel = 3,
    }
}
