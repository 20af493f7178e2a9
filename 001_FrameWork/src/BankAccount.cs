/*
 * Serializes banking details to and from a DataBuffer as strings in field order. BankingConnection
 * writes the banking type as an int, then the account, then the card, and reads them back in the
 * same order. The card is read only if the account read succeeds. Each nested read and write also
 * opens an empty BeginRead or BeginWrite scope after its strings.
 */
using System;

namespace FrameWork
{
    public class BankAccount : IDataBufferSerializable
    {
	    public String m_strBankCode = "";
	    public String m_strAccount = "";

	    public bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            bool bOk = true;
            m_strBankCode = _pDataBuf.ReadString();
            m_strAccount = _pDataBuf.ReadString();
            // This empty scope pairs with the BeginWrite scope in WriteToDataBuffer, so a field
            // added on one side must be added on the other in the same order.
            using (_pDataBuf.BeginRead())
            {

            }
            return bOk;
        }

	    public void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteString(m_strBankCode);
            _pDataBuf.WriteString(m_strAccount);
            using (_pDataBuf.BeginWrite())
            {
            }
        }
    }

    public class CreditCard : IDataBufferSerializable
    {
        public String m_strCardNumber = "";
        public String m_strCheckNumber = "";
        public String m_strValidThru = "";

        public bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            bool bOk = true;
            m_strCardNumber = _pDataBuf.ReadString();
            m_strCheckNumber = _pDataBuf.ReadString();
            m_strValidThru = _pDataBuf.ReadString();
            using (_pDataBuf.BeginRead())
            {

            }
            return bOk;
        }

        public void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteString(m_strCardNumber);
            _pDataBuf.WriteString(m_strCheckNumber);
            _pDataBuf.WriteString(m_strValidThru);
            using (_pDataBuf.BeginWrite())
            {
            }
        }
    }

    public class BankingConnection : IDataBufferSerializable
    {
        BankingType m_eBankingType;
        readonly BankAccount  m_aBankAccount = new BankAccount();
        readonly CreditCard   m_aCreditCard = new CreditCard();

        public bool ReadFromDataBuffer(DataBuffer _pDataBuf)
        {
            // The int is cast without a range check, so any value becomes a BankingType.
            m_eBankingType = (BankingType)_pDataBuf.ReadInt();
            bool bOk = m_aBankAccount.ReadFromDataBuffer(_pDataBuf);
            if (bOk)
            {
                // The card's result is ignored, and only the account's result decides the return
                // value.
                m_aCreditCard.ReadFromDataBuffer(_pDataBuf);
            }
            return bOk;
        }

        public void WriteToDataBuffer(DataBuffer _pDataBuf)
        {
            _pDataBuf.WriteInt((int)m_eBankingType);
            m_aBankAccount.WriteToDataBuffer(_pDataBuf);
            m_aCreditCard.WriteToDataBuffer(_pDataBuf);
        }
    }
}
