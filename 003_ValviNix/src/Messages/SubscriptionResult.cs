namespace ValviNix.Messages
{
  /// <summary>
  /// Minimal code pair for results that only report success or nothing.
  /// </summary>
  public enum ResultTypeCode
  {
    NONE = 0,
    OK = 1
  }
  public enum SubscriptionResultType
  {
    NONE = 0,
    OK = 1,
    INVALID_SECRET = 2,
    ERROR = 3
  }
  /// <summary>
  /// The reply to adding, setting or ending a subscription.
  /// </summary>
  public class SubscriptionResult : TGenericResult<SubscriptionResultType>
  {
  }
}
