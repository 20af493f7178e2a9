/*
 * Bridges a client UI and a MediaClientManager for streamed media. The UI sets the category,
 * author, product and publishing point, then calls Start or the GetAll methods, which pass
 * requests on to the manager. Replies come back through the OnGet and OnPrepareStream methods,
 * which re-raise them as events. Video chunks instead go into a MediaScheduler, whose timer
 * requests more audio chunks through RequestChunk and later hands due frames back through
 * SendVideoChunkToUI. SetManager must be called before any request, and the selection setters
 * before the request that uses them.
 */
using System;
using System.Collections.Generic;

namespace FrameWork
{
    public class MediaClientWinLink
    {
        //instance data

        MediaScheduler		aScheduler;
        MediaClientManager	aManager;
        string				strCategory;
        string				strAuthor;
        string				strPubPoint;
		string              strProduct;

		long				nFrameRequested;
		int					nDuration;
		/// <summary>
		/// Set when an audio chunk arrives empty or with a first frame that is not 100000 bytes
		/// long. While it is set, RequestChunk sends nothing unless asked for position zero.
		/// </summary>
		bool                m_bFinished;
		/// <summary>
		/// Multiplied by 100000 in RequestChunk, giving a requested duration of 100000 per chunk.
		/// That is the same step the scheduler adds between requested positions (nCounter *
		/// 100000).
		/// </summary>
		int                 nChunkDurationSec = 1;

		//delegates
		public delegate void AllAuthors(List<String> vecAuthor);
		public delegate void AllCategories(List<String> vecCategories);
		public delegate void AllProducts(List<MediaProduct> vecMediaProduct);
		public delegate void AllPubPoints(List<MediaFileData> vecMediaFileData);
		public delegate void GetActionChunkHdl(ActionChunk aActionChunk);
		public delegate void GetAudioChunkHdl(AudioChunk aAudioChunk);
		public delegate void GetPreviewImageHdl(VideoFrame aFrame);
		public delegate void GetVideoChunkHdl(JPGChunk aJPGChunk);
		public delegate void PrepareStream(int nResult);

		//events
		public event AllCategories OnAllCategories;
		public event AllAuthors OnAllAuthors;
		public event AllProducts OnAllProducts;
		public event AllPubPoints OnAllPubPoints;
		public event PrepareStream OnPrepare;
		public event GetVideoChunkHdl OnGetVideoChunkData;
        public event GetAudioChunkHdl OnGetAudioChunkData;
        public event GetActionChunkHdl OnGetActionChunkData;
		public event GetPreviewImageHdl OnGetPreviewImageData;

		//implementation
		public MediaClientWinLink() 
		{
			// The scheduler's timer starts here, so ticks run from construction on, but they only
			// request chunks after Start.
			aScheduler = new MediaScheduler(this);
		}

		public void SetManager(MediaClientManager aManager)
		{
			this.aManager = aManager;
		}
		
		/// <summary>
		/// Each OnGet method raises its event only when a handler is attached; with no handler, the
		/// reply is dropped.
		/// </summary>
		public void OnGetAllCategories(List<String> vecCategory)
		{
			if (OnAllCategories != null)
				OnAllCategories(vecCategory);
		}

		public void OnGetAllAuthors(List<String> vecAuthor)
		{
			if (OnAllAuthors != null)
				OnAllAuthors(vecAuthor);
		}

		public void OnGetAllPubPoints(List<MediaFileData>  vecMediaFileData)
		{
			if (OnAllPubPoints != null)
				OnAllPubPoints(vecMediaFileData);
		}

		public void OnGetAllProducts(List<MediaProduct> vecMediaProduct)
		{
			if (OnAllProducts != null)
				OnAllProducts(vecMediaProduct);
		}

		public void OnPrepareStream(int n)
		{
			if (OnPrepare != null)
				OnPrepare(n);
		}

		/// <summary>
		/// Video frames are not sent to the UI here; the scheduler queues them and releases each
		/// one when its time stamp comes due. The chunk must hold at least one frame, since the
		/// first frame's time stamp is read.
		/// </summary>
		public void OnGetChunk(JPGChunk aJPGChunk)
		{
			aScheduler.Add(aJPGChunk);
			// The first frame's time stamp divided by 1000. For example, 5000 gives 5, and
			// nFrameRequested moves from 5 to 6 only when it already stood at 5.
			long n = aJPGChunk.m_vecFrames[0].m_nTimeStamp / 1000;
			if (n == nFrameRequested)
			    nFrameRequested = n + 1;
		}

		/// <summary>
		/// The chunk is raised to subscribers first, and the finished check below runs only when
		/// there is a subscriber.
		/// </summary>
		public void OnGetChunk(AudioChunk aChunk)
		{
            if (OnGetAudioChunkData != null)
            {
                OnGetAudioChunkData(aChunk);

				if (aChunk.m_vecFrames.Count > 0)                                    //chunk size may be less than expectation
				{
					// A full chunk is expected to carry 500 * 200 = 100000 bytes in its first
					// frame; any other length marks the chunk as the last one.
					if (aChunk.m_vecFrames[0].m_pData.Count != 500 * 200)
					{
						m_bFinished = true;
					}
				}
				else                                               //The total audio data have been transmitted...
				{
					m_bFinished = true;
				}
            }
		}

        public void OnGetChunk(ActionChunk aChunk)
        {
            if (OnGetActionChunkData != null)
                OnGetActionChunkData(aChunk);
       }


		public void OnGetPreviewImage(VideoFrame aFrame)
		{
            if (OnGetPreviewImageData != null)
                OnGetPreviewImageData(aFrame);
		}

		public void SendVideoChunkToUI(JPGChunk aJPGChunk)
		{
            if (OnGetVideoChunkData != null)
                OnGetVideoChunkData(aJPGChunk);
		}

        /// <summary>
        /// Raises the same event as OnGetChunk(AudioChunk), but without the finished check.
        /// </summary>
        public void SendAudioChunkToUI(AudioChunk aAudioChunk)
        {
            if (OnGetAudioChunkData != null)
                OnGetAudioChunkData(aAudioChunk);
        }

		/// <summary>
		/// Start(0) sets the scheduler counter to 0 and requests the first chunk along with action
		/// data and a preview image. The next timer tick then requests position 100000, then
		/// 200000, and so on.
		/// </summary>
		public void Start(int nPos)
		{
			aScheduler.Start(nPos);
			RequestChunk(nPos);
		}

		public void SetDuration(int nDuration)
		{
			this.nDuration = nDuration;
		}

		public void SetCategory(String strCategory)
		{
			this.strCategory = strCategory;
		}

		public void SetPubPoint(String strPubPoint)
		{
			this.strPubPoint = strPubPoint;
		}

		public void SetProduct(String strProduct)
		{
			this.strProduct = strProduct;
		}



		public void SetAuthor(String strAuthor)
		{
			this.strAuthor = strAuthor;
		}

		/// <summary>
		/// Builds one chunk request from the current selection and hands it to the manager.
		/// Position zero clears the finished flag, so a restart from the beginning goes out even
		/// after the stream has ended.
		/// </summary>
		public void RequestChunk(int nStart)
		{
			if (nStart == 0)
			   m_bFinished = false;
			if (m_bFinished == false)
			{
			GetChunk aGetChunk = new GetChunk();

			byte bFlag = GetChunk.MEDIATYPE_AUDIO;
			// Only the first chunk also asks for action data; later chunks carry audio alone.
			if (nStart == 0)
				bFlag |= GetChunk.MEDIATYPE_ACTION;
			aGetChunk.m_bFlags = bFlag;
			aGetChunk.m_bAudioFormat = GetChunk.AUDIOFORMAT_MP3;
			aGetChunk.m_strPubPoint = this.strPubPoint;
			aGetChunk.m_strProduct = this.strProduct;
			aGetChunk.m_strAuthor = this.strAuthor;
			aGetChunk.m_strCategory = this.strCategory;
			aGetChunk.m_nTime = nStart;
			aGetChunk.m_nDuration = nChunkDurationSec * 100000;
			aManager.GetChunk(aGetChunk);
		
			// The preview image is requested once per start from zero, after the chunk request.
			if (nStart == 0)
				aManager.GetPreviewImage(strCategory, strAuthor, strProduct);
			}
		}

		/// <summary>
		/// The listing calls narrow step by step: categories need nothing, authors use the
		/// category, products use the category and author, and publishing points use the category,
		/// author and product. The matching setters must therefore run first.
		/// </summary>
		public void GetAllCategories()
		{
			aManager.GetAllCategories();
		}

		public void GetAllPubPoints()
		{
			aManager.GetAllPubPoints(strCategory, strAuthor, strProduct);
		}

		public void GetAllProducts()
		{
			aManager.GetAllProducts(strCategory, strAuthor);
		}

		public void GetAllAuthors()
		{
			aManager.GetAllAuthors(strCategory);
		}


	}
}
