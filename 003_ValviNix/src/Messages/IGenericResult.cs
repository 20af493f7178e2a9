/*
 * Common reply shape: a Result string and an integer ResultType code, both marked DataMember.
 */
using System.Runtime.Serialization;

namespace ValviNix.Messages
{
    public interface IGenericResult
    {
        [DataMember()]
        string Result { get; set; }
        [DataMember()]
        int ResultType { get; set; }
    }
}
