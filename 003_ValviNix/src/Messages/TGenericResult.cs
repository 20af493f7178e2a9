using System;

namespace ValviNix.Messages
{
    /// <summary>
    /// Base of every reply: Result is the server's text, ResultType the numeric code, read as TEnum in ResultCode.
    /// </summary>
    public class TGenericResult<TEnum> : IGenericResult where TEnum : struct, Enum
    {
        public TGenericResult() { }

        public string Result { get; set; }

        public int ResultType { get; set; }

        public TEnum ResultCode => (TEnum)Enum.ToObject(typeof(TEnum), ResultType);
    }
}
