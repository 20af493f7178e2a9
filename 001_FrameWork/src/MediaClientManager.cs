/*
 * Drives a streaming client session. Connect creates a MediaClientConnection bound back to this
 * manager. StartSession, triggered by the connection once an id arrives, requests the category
 * list. Each request method builds a STREAMING SilverlightMessage addressed to the server, with
 * the connection's id as sender. Replies come back through ProcessMessage, which dispatches on the
 * message's int value to handlers. Each handler rewinds the payload, parses it and passes the
 * result to the MediaClientWinLink. Connect must have run before any request method or Logoff is
 * used.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace FrameWork
{
    public class MediaClientManager
    {
        /// <summary>
        /// Null until Connect. IsConnected and Disconnect check for that; the request methods and
        /// Logoff do not.
        /// </summary>
        protected MediaClientConnection m_pConnection;
        protected MediaClientWinLink m_aWinLink;

        //==================================================
        //||
        //|| constructor
        //||
        //==================================================
        public MediaClientManager(MediaClientWinLink aWinLink)
        {
            // Every handler calls the window link without a null check, so it has to be non-null.
            m_aWinLink = aWinLink;
        }

        public virtual void StartSession()
        {
            // Called by the connection after the id message and on message type 25. The base
            // version only requests the category list; derived classes may override it.
            GetAllCategories();
        }

        //==================================================
        //||
        //|| Connect
        //||
        //==================================================
        public bool Connect(LogonData pLogonData)
        {
            // Each call creates a fresh connection and stores it in place of the previous
            // reference. SetMediaClientManager runs before Create so that callbacks raised while
            // connecting already find this manager.
            m_pConnection = new MediaClientConnection(pLogonData);
            m_pConnection.SetMediaClientManager(this);
            // Returns Create's result; the logon itself is sent later from the connection's
            // connect callbacks.
            return m_pConnection.Create();
        }

        //==================================================
        //||
        //|| OnInvalidPassword
        //||
        //==================================================
        public void OnInvalidPassword()
        {
        }

        //==================================================
        //||
        //|| PeriodicWorker
        //||
        //==================================================
        public void PeriodicWorker()
        {
            MediaClientConnection pConnection = m_pConnection;
        }

        //==================================================
        //||
        //|| HandleInvalidPassword
        //||
        //==================================================
        public void HandleInvalidPassword(ref SilverlightMessage rMsg)
        {
        }

        /// <summary>
        /// Called from MediaClientConnection.HandleMessage only after the base connection has
        /// declined the message; returning true marks it handled.
        /// </summary>
        public virtual bool ProcessMessage(ref SilverlightMessage rMsg)
        {
            bool bProcessed = false;

            // Dispatches on the int value. 101 is pub points, 103 products, 105 authors and 107
            // categories. 109 and 128 are prepare results, 116 video, 117 audio and 118 action
            // chunks, and 130 the preview image. 120 and 122 are put replies and 126 finalize.
            switch (rMsg.GetIntVal())
            {
                case 101:
                    HandleGetAllPubPoints(rMsg);
                    bProcessed = true;
                    break;
                case 103:
                    HandleGetAllProducts(rMsg);
                    bProcessed = true;
                    break;
                case 105:
                    HandleGetAllAuthors(rMsg);
                    bProcessed = true;
                    break;
                case 107:
                    HandleGetAllCategories(rMsg);
                    bProcessed = true;
                    break;
                case 109:
                    HandlePrepareDownload(rMsg);
                    bProcessed = true;
                    break;
                case 128:
                    HandlePrepareUpload(rMsg);
                    bProcessed = true;
                    break;
                case 117:
                    HandleGetAudioChunk(rMsg);
                    bProcessed = true;
                    break;
                case 118:
                    HandleGetActionChunk(rMsg);
                    bProcessed = true;
                    break;
                case 116:
                    HandleGetVideoChunk(rMsg);
                    bProcessed = true;
                    break;
                case 130:
                    HandleGetPreviewImage(rMsg);
                    bProcessed = true;
                    break;
                case 120:
                    HandlePutAudioChunkReply(rMsg);
                    bProcessed = true;
                    break;
                case 122:
                    HandlePutVideoChunkReply(rMsg);
                    bProcessed = true;
                    break;
                case 126:
                    HandleFinalizeReply(rMsg);
                    bProcessed = true;
                    break;
                // These codes are recognised but ignored. They leave bProcessed false just like
                // any unlisted code, so the message counts as unhandled.
                case 102:
                case 104:
                case 106:
                case 108:
                case 115:
                case 119:
                case 121:
                case 123:
                case 124:
                case 125:
                case 127:
                case 129:
                    break;
            }
            return bProcessed;
        }
        //==================================================
        //||
        //|| HandleAllPubPoints
        //||
        //==================================================
        public void HandleGetAllPubPoints(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            // Every handler rewinds first so the payload is read from its start. The layout here
            // is an int count followed by that many MediaFileData records.
            rBuf.Rewind();
            // The count is used as is; zero or a negative count runs no iterations and yields an
            // empty list.
            int nPubPointCount = rBuf.ReadInt();
            List<MediaFileData> vecPubPoints = new List<MediaFileData>();
            for (int i = 0; i < nPubPointCount; i++)
            {
                MediaFileData aPubPoint = new MediaFileData();
                aPubPoint.ReadFromDataBuffer(rBuf);
                vecPubPoints.Add(aPubPoint);
            }
            // The whole list is passed once parsing is done; with a zero count the window link
            // gets an empty list.
            m_aWinLink.OnGetAllPubPoints(vecPubPoints);
        }

        //==================================================
        //||
        //|| HandleAllProducts
        //||
        //==================================================
        public void HandleGetAllProducts(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Same count-prefixed layout, with MediaProduct records.
            int nProductCount = rBuf.ReadInt();
            List<MediaProduct> vecProducts = new List<MediaProduct>();
            for (int i=0;i<nProductCount;i++)
            {
                MediaProduct rProduct = new MediaProduct();
                rProduct.ReadFromDataBuffer(rBuf);
                vecProducts.Add(rProduct);
            }
            m_aWinLink.OnGetAllProducts(vecProducts);
        }
        //==================================================
        //||
        //|| HandleAllAuthors
        //||
        //==================================================
        public void HandleGetAllAuthors(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Count followed by that many strings, one per author.
            int nProductCount = rBuf.ReadInt();
            List<string> vecProducts = new List<string>();
            for (int i = 0; i < nProductCount; i++)
            {
                string rProduct = "";
                rProduct = rBuf.ReadString();
                vecProducts.Add(rProduct);
            }
            m_aWinLink.OnGetAllAuthors(vecProducts);
        }
        //==================================================
        //||
        //|| HandleAllCategories
        //||
        //==================================================
        public void HandleGetAllCategories(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Same string-list layout as the authors reply.
            int nProductCount = rBuf.ReadInt();
            List<string> vecProducts = new List<string>();
            for (int i = 0; i < nProductCount; i++)
            {
                string rProduct ="";
                rProduct = rBuf.ReadString();
                vecProducts.Add(rProduct);
            }
            m_aWinLink.OnGetAllCategories(vecProducts);
        }

        //==================================================
        //||
        //|| HandlePrepareDownload
        //||
        //==================================================
        public void HandlePrepareDownload(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // The reply is a single int error code, forwarded unchanged.
            int nError = rBuf.ReadInt();
            m_aWinLink.OnPrepareStream(nError);
        }

        //==================================================
        //||
        //|| HandlePrepareUpload
        //||
        //==================================================
        public void HandlePrepareUpload(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Parsed exactly like HandlePrepareDownload and sent to the same OnPrepareStream
            // callback, so the window link gets no indication of which request the result belongs
            // to.
            int nError = rBuf.ReadInt();
            m_aWinLink.OnPrepareStream(nError);
        }

        //==================================================
        //||
        //|| HandleGetChunk
        //||
        //==================================================
        public void HandleGetChunk(SilverlightMessage rMsg)
        {
        }

        //==================================================
        //||
        //|| HandleGetVideoChunk
        //||
        //==================================================
        public void HandleGetVideoChunk(SilverlightMessage rMsg)
        {
            // The video payload is parsed as a JPGChunk, i.e. a publishing point and a list of
            // VideoFrame records.
            JPGChunk rChunk = new JPGChunk();
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            rChunk.ReadFromDataBuffer(rBuf);
            m_aWinLink.OnGetChunk(rChunk);
        }

        //==================================================
        //||
        //|| HandleGetPreviewImage
        //||
        //==================================================
        public void HandleGetPreviewImage(SilverlightMessage rMsg)
        {
            // A preview image is read as a single VideoFrame, with no chunk header before it.
            VideoFrame rData = new VideoFrame();
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            rData.ReadFromDataBuffer(rBuf);
            m_aWinLink.OnGetPreviewImage(rData);
        }

        //==================================================
        //||
        //|| HandleGetAudioChunk
        //||
        //==================================================
        public void HandleGetAudioChunk(SilverlightMessage rMsg)
        {
            // The AudioFrame payloads are passed on as received; this handler does not call
            // Inflate on them.
            AudioChunk rChunk = new AudioChunk();
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            rChunk.ReadFromDataBuffer(rBuf);
            m_aWinLink.OnGetChunk(rChunk);
        }

        //==================================================
        //||
        //|| HandleGetActionChunk
        //||
        //==================================================
        public void HandleGetActionChunk(SilverlightMessage rMsg)
        {
            // Action chunks use the same header-plus-frames layout and go to the same OnGetChunk
            // name as audio and video chunks.
            ActionChunk rChunk = new ActionChunk();
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            rChunk.ReadFromDataBuffer(rBuf);
            m_aWinLink.OnGetChunk(rChunk);
        }

        //==================================================
        //||
        //|| HandlePutVideoChunkReply
        //||
        //==================================================
        public void HandlePutVideoChunkReply(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();

        }

        //==================================================
        //||
        //|| HandlePutAudioChunkReply
        //||
        //==================================================
        public void HandlePutAudioChunkReply(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
        }

        //==================================================
        //||
        //|| HandleFinalizeReply
        //||
        //==================================================
        public void HandleFinalizeReply(SilverlightMessage rMsg)
        {
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
        }

        //==================================================
        //||
        //|| GetAllPubPoints
        //||
        //==================================================
        public void GetAllPubPoints(string strCategory, string strAuthor, string strTitle)
        {
            // This pattern is shared by every sender below. Each builds a STREAMING message whose
            // int value names the request, addressed to the server. The sender is the connection's
            // current m_nId, and any payload is written after rewinding the buffer.
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.GetAllPubPoints);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Payload is three strings in the order category, author, title.
            rBuf.WriteString(strCategory);
            rBuf.WriteString(strAuthor);
            rBuf.WriteString(strTitle);
            m_pConnection.Send(rMsg);
        }
        //==================================================
        //||
        //|| GetAllProducts
        //||
        //==================================================
        public void GetAllProducts(string strCategory, string strAuthor)
        {
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.GetAllProducts);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Payload is category, then author.
            rBuf.WriteString(strCategory);
            rBuf.WriteString(strAuthor);
            m_pConnection.Send(rMsg);
        }
        //==================================================
        //||
        //|| GetAllAuthors
        //||
        //==================================================
        public void GetAllAuthors(string strCategory)
        {
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.GetAllAuthors);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Payload is the category string only.
            rBuf.WriteString(strCategory);
            m_pConnection.Send(rMsg);
        }
        //==================================================
        //||
        //|| GetAllCategories
        //||
        //==================================================
        public void GetAllCategories()
        {
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.GetAllCategories);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            // No payload is written; this is the request StartSession sends.
            m_pConnection.Send(rMsg);
        }
        //==================================================
        //||
        //|| PrepareStream
        //||
        //==================================================
        public void PrepareStream(PrepareStreaming aPrepareStreaming)
        {
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            // Sent with the PrepareDownload request value whatever aPrepareStreaming holds; the
            // payload is PrepareStreaming's own serialization.
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.PrepareDownload);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            aPrepareStreaming.WriteToDataBuffer(rBuf);
            m_pConnection.Send(rMsg);
        }
        //==================================================
        //||
        //|| GetChunk
        //||
        //==================================================
        public void GetChunk(GetChunk aGetChunk)
        {
            // One request per call; the reply is parsed by the audio, video or action chunk
            // handler according to its int value.
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.GetChunk);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // The payload is the GetChunk layout: four bytes, four strings, two ints.
            aGetChunk.WriteToDataBuffer(rBuf);
            m_pConnection.Send(rMsg);
        }

        //==================================================
        //||
        //|| GetPreviewImage
        //||
        //==================================================
        public void GetPreviewImage(string strCategory, string strAuthor, string strProduct)
        {
            SilverlightMessage rMsg = new SilverlightMessage((short)SilverlightMessage.MessageType.STREAMING);
            rMsg.SetIntVal((int)SilverlightMessage.StreamingServerEnum.GetPreviewImage);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            rMsg.SetIdSender(m_pConnection.m_nId);
            DataBuffer rBuf = rMsg.GetPDataBuf();
            rBuf.Rewind();
            // Same three-string layout as GetAllPubPoints, with the product in third place.
            rBuf.WriteString(strCategory);
            rBuf.WriteString(strAuthor);
            rBuf.WriteString(strProduct);
            m_pConnection.Send(rMsg);
        }
        //==================================================
        //||
        //|| Logoff
        //||
        //==================================================
        public void Logoff()
        {
            // No null check, so calling this before Connect throws a NullReferenceException.
            m_pConnection.LogOff();
        }

        //==================================================
        //||
        //|| Disconnect
        //||
        //==================================================
        public void Disconnect()
        {
            // Does nothing when Connect was never called.
            if (m_pConnection != null)
            {
                m_pConnection.LogOff();
                // LogOff is issued first, then the calling thread blocks for 100 ms before the
                // connection is closed.
                Thread.Sleep(100);
                m_pConnection.Disconnect();
            }
        }

        //==================================================
        //||
        //|| IsConnected
        //||
        //==================================================
        public Boolean IsConnected()
        {
            // False both before Connect and once the connection reports that it is no longer
            // connected.
            return (m_pConnection != null) && (m_pConnection.IsConnected);
        }
    }
}
