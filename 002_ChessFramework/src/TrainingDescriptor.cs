/*
 * Stores a training exercise as an annotation: per-language question, help and answer texts, plus
 * either an expected move or a multiple-choice best answer. _Write emits a move-input block and
 * patches its size field afterwards with WriteAtPrevPos. ReadFromDataBuffer parses either
 * move-input or multiple-choice blocks. Reading is bounded by an end position computed from the
 * record length, and any overrun that EnsureAvailable detects becomes a false return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using FrameWork;
using FrameWork.Language;
using FrameWork.Utilities.Diagnostics;

namespace ChessFrameWork
{
public class TrainingDescriptor 
{
	public TrainingDescriptor()
	{
	}
	
}

	public class TrainingItem : AnnoRec
	{
		/// <summary>
		/// Langs and LangIds are parallel lists: the code at index i belongs to the language id at
		/// the same index. Only these four languages are encoded or decoded.
		/// </summary>
		public static List<string> Langs = new List<string> { "en", "de", "es", "it" };
		public static List<LID> LangIds = new List<LID> { LID.English, LID.German, LID.Spanish, LID.Italian };

		public LWMove? Move { get; set; }

		public int TrainingType { get; set; }

		/// <summary>
		/// A value of -1 means no best answer; ReadMultipleChoiceItem sets it to the index of the
		/// highest-rated answer.
		/// </summary>
		public int Best { get; set; } = -1;
		public Dictionary<string, TrainingItemTexts> Texts { get; set; } = new Dictionary<string, TrainingItemTexts>();

		public TrainingItem()
			: base(AnnoType.AT_TRAINING)
		{
		}

		public override AnnoRec Clone()
		{
			// MemberwiseClone copies Move and the other values, but Texts is rebuilt so the
			// clone's texts and answer lists are independent.
			var clone = (TrainingItem) MemberwiseClone();
			clone.Texts = new Dictionary<string, TrainingItemTexts>();
			foreach (var kv in Texts)
				clone.Texts[kv.Key] = new TrainingItemTexts { Question = kv.Value.Question, Help = kv.Value.Help, Answers = new List<string>(kv.Value.Answers) };
			return clone;
		}

		protected override int CalcAnnoLen()
		{
			return -2; /* length of data in anno block */
		}

		protected override void _Write(DataBuffer _buf)
		{
			// Only the move-input form is written; answers and Best are not included in the
			// output.
			_buf.WriteInt16(1); // Version
			_buf.WriteByte(1); // Move input
			var nSizePos = _buf.GetPosition();
			_buf.WriteInt16(0); // Size, only known at the end
			// The size stored later counts bytes from here, that is, everything after the size
			// field itself.
			var nBlockPos = _buf.GetPosition();
			// These fields line up with what DecodeLocals reads: the int32, a zero, the question
			// strings, a zero-count skipped list, the help strings and a final zero-count list.
			_buf.WriteInt32(300); // Starting millis

			_buf.WriteInt16(0); // Locals count
			var nQuestionPos = _buf.GetPosition();
			_buf.WriteInt16(0); // Question locals count
			var nNumQuestions = 0;
			for (var i = 0; i < Langs.Count; i++)
			{
				if (Texts.ContainsKey(Langs[i]) && !string.IsNullOrEmpty(Texts[Langs[i]].Question))
					nNumQuestions = EncodeString(Texts[Langs[i]].Question, _buf, nNumQuestions, LangIds[i]);
			}

			_buf.WriteAtPrevPos(nQuestionPos, () => { _buf.WriteInt16(nNumQuestions); });

			_buf.WriteInt16(0); // Answer items
			var nFirstHelpPos = _buf.GetPosition();
			_buf.WriteInt16(0); // First help item locals count
			var nFirstHelp = 0;
			for (var i = 0; i < Langs.Count; i++)
			{
				if (Texts.ContainsKey(Langs[i]) && !string.IsNullOrEmpty(Texts[Langs[i]].Help))
					nFirstHelp = EncodeString(Texts[Langs[i]].Help, _buf, nFirstHelp, LangIds[i]);
			}

			_buf.WriteAtPrevPos(nFirstHelpPos, () => { _buf.WriteInt16(nFirstHelp); });


			_buf.WriteInt16(0); // Help items

			// Exactly one move item follows; without a Move, its squares and promotion are written
			// as zero.
			if (Move.HasValue)
			{
				_buf.WriteByte(1); // Items count
				_buf.WriteByte((byte)Move?.From);
				_buf.WriteByte((byte)Move?.To);
				_buf.WriteByte((byte)Move?.Prom);
				_buf.WriteByte(5); // 5 item slots
				_buf.WriteInt16(0); // 5 item local slots, 0 set => only first valid
			}
			else
			{
				_buf.WriteByte(1); // Items count
				_buf.WriteByte(0);
				_buf.WriteByte(0);
				_buf.WriteByte(0);
				_buf.WriteByte(5); // 5 item slots
				_buf.WriteInt16(0); // 5 item local slots, 0 set => only first valid
			}

			var nSize = _buf.GetPosition() - nBlockPos;
			_buf.WriteAtPrevPos(nSizePos, () => { _buf.WriteInt16((int)nSize); });
		}

		public override bool ReadFromDataBuffer(ushort annoLen, DataBuffer buf)
		{
			// Every bounds check measures against this end of the record.
			m_nEndPos = (long)buf.GetPosition() + annoLen;

			try
			{
				EnsureAvailable(buf, 3);
				var nVersion = buf.ReadInt16();
				var nType = buf.ReadByte();
				// Types other than 1 and 2 are left unread, and the method still returns true.
				switch (nType)
				{
					case 1:
						ReadMoveInputItem(buf);
						break;
					case 2:
						ReadMultipleChoiceItem(buf);
						break;
				}
			}
			catch (InvalidDataException)
			{
				return false;
			}


			return true;
		}

		private void EnsureAvailable(DataBuffer buf, long nBytes)
		{
			if (nBytes < 0 || (long)buf.GetPosition() + nBytes > m_nEndPos)
				throw new InvalidDataException("Training annotation data exceeds its block.");
		}

		private void ReadMoveInputItem(DataBuffer buf)
		{
			TrainingType = 0;
			var nSize = buf.ReadInt16();
			var nBlockPos = buf.GetPosition();
			DecodeLocals(buf);
			var nMoves = buf.ReadByte();
			for (var i = 0; i < nMoves; i++)
			{
				EnsureAvailable(buf, 6);
				var nFrom = buf.ReadByte();
				var nTo = buf.ReadByte();
				var nProm = buf.ReadByte();
				var nInputSlots = buf.ReadByte();
				var nInputSlotLocals = buf.ReadInt16();
				// Only the first move item sets Move; the remaining items and all slot strings are
				// read and discarded.
				if (i == 0) Move = new LWMove(nFrom, nTo, (Piece) nProm);
				for (var j = 0; j < nInputSlotLocals; j++)
				{
					DecodeString(buf);
				}
			}
		}

		private void ReadMultipleChoiceItem(DataBuffer buf)
		{
			TrainingType = 1;
			Best = -1;

			var nBestEval = -1;

			var nSize = buf.ReadInt16();
			DecodeLocals(buf);
			var nAnswers = buf.ReadByte();
			for (var i = 0; i < nAnswers; i++)
			{
				EnsureAvailable(buf, 3);
				var nEvaluation = buf.ReadByte();
				// The comparison is strictly greater, so ties keep the earlier index; evaluations
				// 2, 5, 5 give Best 1.
				if (nEvaluation > nBestEval)
				{
					nBestEval = nEvaluation;
					Best = i;
				}

				var nLocals = buf.ReadInt16();
				for (var j = 0; j < nLocals; j++)
				{
					var (lang, text) = DecodeString(buf);
					if (!String.IsNullOrEmpty(lang))
					{
						if (!Texts.ContainsKey(lang))
							Texts[lang] = new TrainingItemTexts();
						Texts[lang].Answers.Add(text);
					}
				}

				nLocals = buf.ReadInt16();
				for (var j = 0; j < nLocals; j++)
				{
					DecodeString(buf);
				}
			}
		}

		private void DecodeLocals(DataBuffer buf)
		{
			var nUnknown = buf.ReadInt32();
			var b1 = buf.ReadInt16();
			var nLocals = buf.ReadInt16();
			for (var i = 0; i < nLocals; i++)
			{
				var (lang, text) = DecodeString(buf);
				if (!String.IsNullOrEmpty(lang))
				{
					// A question replaces any existing entry for its language. It is read before
					// help and answers, which add to that entry.
					Texts[lang] = new TrainingItemTexts { Question = text };
				}
			}

			var nHelpLocals = buf.ReadInt16();
			for (var j = 0; j < nHelpLocals; j++)
			{
				DecodeString(buf);
			}

			var nHelpLocals2 = buf.ReadInt16();
			for (var j = 0; j < nHelpLocals2; j++)
			{
				var (lang, text) = DecodeString(buf);
				if (!String.IsNullOrEmpty(lang))
				{
					if (!Texts.ContainsKey(lang))
						Texts[lang] = new TrainingItemTexts();
					Texts[lang].Help = text;
				}
			}

			var nHelpResultLocals = buf.ReadInt16();
			for (var j = 0; j < nHelpResultLocals; j++)
			{
				DecodeString(buf);
			}
		}

		/// <summary>
		/// Writes a language byte, a zero byte, an int16 byte length and the UTF-8 bytes, then
		/// returns the string count plus one.
		/// </summary>
		private int EncodeString(string str, DataBuffer buf, int nStrings, LID langId)
		{
			buf.WriteByte((byte) langId);
			buf.WriteByte(0);
			var arrBytes = Encoding.UTF8.GetBytes(str);
			buf.WriteInt16(arrBytes.Length);
			buf.WriteData(arrBytes, arrBytes.Length);
			return nStrings + 1;
		}

		private (string, string) DecodeString(DataBuffer buf)
		{
			EnsureAvailable(buf, 4);
			var c1 = buf.ReadByte();
			var c2 = buf.ReadByte();
			var n = buf.ReadInt16();
			// A negative or overrunning length is rejected here, before any text is read.
			EnsureAvailable(buf, n);
			var str = buf.ReadString(n, Encoding.UTF8);
			var nLangIdx = LangIds.IndexOf((LID) c1);
			// The second header byte is ignored; an id outside LangIds gives a null language,
			// which callers skip.
			return (nLangIdx >= 0 ? Langs[nLangIdx] : null, str);
		}

		private long m_nEndPos;
	}

	public class TrainingItemTexts
	{
		public string Question { get; set; } = string.Empty;
		public string Help { get; set; } = string.Empty;
		public List<string> Answers { get; set; } = new List<string>();
	}

} // namespace
