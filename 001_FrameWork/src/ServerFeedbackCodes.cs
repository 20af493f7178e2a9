/*
 * Defines numeric feedback codes: -1 for failure, 0 for success, and codes for password-change and
 * Elo data results.
 */
namespace FrameWork
{
  public class ServerFeedbackCodes
  {
    public ServerFeedbackCodes()
    {
    }

    public enum ServerFeedBackCode
    {
      SFBC_FAILED = -1,
      SFBC_SUCCEEDED = 0,
      SFBC_PASSWORD_CHANGE_SUCCESS = 1,
      SFBC_PASSWORD_CHANGE_FAILURE = 2,
      SFBC_ELO_DATA_FAILURE = 3
    }
  }
}
