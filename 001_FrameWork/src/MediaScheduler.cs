/*
 * Paces video playback. Add queues frames, and a timer ticking every 2.5 seconds releases each
 * queued frame whose time stamp has come due, passing them to the link as one chunk. Once Start
 * has run, the same tick also asks the link for the chunk at counter * 100000. Start places the
 * start time 10 seconds ahead, so playback begins only after that buffering delay.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading;

namespace FrameWork
{
    public class MediaScheduler
    {

	    private Queue<VideoFrame> qVideoFrames = new Queue<VideoFrame>();
        private Queue<AudioFrame> qAudioFrames = new Queue<AudioFrame>();
	    private int nCounter;
	    private int nStartTime;
	    private MediaClientWinLink aWinLink;

        protected System.Threading.Timer m_pTimer;

	    public int nFrameRate = 2;
	    public int nBufferTime = 10;

        // 10 seconds ahead

	    private bool bRunning;

	    public MediaScheduler(MediaClientWinLink aWinLink)
	    {
		    this.aWinLink = aWinLink;

            m_pTimer = new Timer(this.PeriodicWorkHdl, null,
                            TimeSpan.FromMilliseconds(2500),
                            TimeSpan.FromMilliseconds(2500));
	    }

	    public void Add(JPGChunk aJPGChunk)
	    {
		    lock (qVideoFrames)
		    for (int i = 0; i < aJPGChunk.m_vecFrames.Count; i++)
		    {
			    qVideoFrames.Enqueue(aJPGChunk.m_vecFrames.ElementAt(i));
		    }
	    }

	    public void Add(AudioFrame aFrame)
	    {
		    qAudioFrames.Enqueue(aFrame);
	    }

	    public void Start(int nPos)
	    {
		    this.nCounter = nPos;
		    this.bRunning = true;
		    // nBufferTime seconds ahead of now; with the default of 10, a frame stamped 0 comes
		    // due 10000 ticks after Start.
		    this.nStartTime = System.Environment.TickCount + this.nBufferTime * 1000;
	    }

        public virtual void PeriodicWorkHdl(Object sender)
        {

		    // The counter advances on every tick, even before Start, which overwrites it.
		    this.nCounter++;

		    if (this.bRunning)
			    this.aWinLink.RequestChunk(this.nCounter * 100000);

		    int nNowTime = System.Environment.TickCount;

		    JPGChunk aJPGChunk = new JPGChunk();

	    	
		    lock (qVideoFrames)
		    while (qVideoFrames.Count > 0)
		    {
			    VideoFrame aFrame = qVideoFrames.Peek();
			    if (aFrame != null)
			    {
				    // A frame is due when its time stamp is at most the time elapsed since
				    // nStartTime. The queue is in arrival order, so the first frame that is not
				    // yet due ends the scan.
				    if (aFrame.m_nTimeStamp > nNowTime - this.nStartTime)
					    break;

				    aJPGChunk.m_vecFrames.Add(aFrame);
				    qVideoFrames.Dequeue();
			    }
		    }

		    if (aJPGChunk.m_vecFrames.Count > 0)
		    {
			    this.aWinLink.SendVideoChunkToUI(aJPGChunk);
		    }
    		
	    }

    }
}
