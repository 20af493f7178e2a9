/*
 * Turns a stored game record into a CBGame. Decode drops a four-byte prefix from the buffer and
 * reads a header byte whose low five bits give the header length. It then either unpacks a set-up
 * position with HuffToPos3 or marks the game as starting from the normal position. After that it
 * reads move codes, one per byte, each descrambled by a table lookup minus the byte's index. Short
 * codes go to NumBoard and two-byte codes go to DecodeMove2. Each decoded move is played on a
 * working ChessPosition and on the NumBoard, so both stay in step with the moves already read.
 */
namespace ChessFrameWork;
using FrameWork;

public static class GameEncoder
{
    private static readonly byte[] numBits =
    {
        1,6, 6, 5, 5, 5, 3, 1,
        1,6, 6, 5, 5, 5, 3, 1
    };

    private static readonly byte[] theBits =
    {
        0,32,34,18,20,22, 6, 0,
        0,33,35,19,21,23, 7, 0
    };

    /// <summary>
    /// Indexed by the bits read so far for one square, at most six bits, so 64 entries. 255 means
    /// no complete code yet and more bits are needed. Any other value is stored as that square's
    /// piece.
    /// </summary>
    private static readonly byte[] isUniqe =
    {
        /* huff->piece */
        0, 255,255,255,255,255,  6, 14,
        255,255,255,255,255,255,255,255,
        255,255,  3, 11,  4, 12,  5, 13,
        255,255,255,255,255,255,255,255,
        1,   9,  2, 10,255,255,255,255,
        255,255,255,255,255,255,255,255,
        255,255,255,255,255,255,255,255,
        255,255,255,255,255,255,255,255
    };

    /// <summary>
    /// A 256-entry table indexed by a raw move byte. Decode subtracts the byte's index from the
    /// looked-up value, so the same raw byte decodes differently at different places in the stream.
    /// </summary>
    private static readonly byte[] moveDecode18 =
    {
        0x5a, 0xaa, 0x99, 0x61, 0x9c, 0x78, 0x30, 0xf6,
        0xd9, 0x21, 0xfb, 0x59, 0xf4, 0x75, 0xb3, 0xcf,
        0x8a, 0xe5, 0x3d, 0x86, 0x14, 0x47, 0x29, 0x2a,
        0x2f, 0x9d, 0x13, 0x80, 0x33, 0xfd, 0x1b, 0xa8,
        0x39, 0xb2, 0xcd, 0xf2, 0xc8, 0xb9, 0x00, 0x8b,
        0x84, 0x3a, 0x6a, 0x1e, 0x3b, 0x56, 0xc2, 0x40,
        0xd6, 0x35, 0x0a, 0x54, 0x05, 0xba, 0x48, 0x83,
        0x55, 0x0b, 0x64, 0x67, 0xf3, 0xbf, 0xd4, 0x06,
        0x1d, 0xe1, 0xb1, 0x26, 0xe3, 0xb4, 0xa0, 0x8f,
        0xd7, 0x7a, 0x5f, 0xbb, 0xc7, 0xec, 0xe2, 0x58,
        0xaf, 0x77, 0xda, 0xb8, 0xd1, 0xde, 0x62, 0xa3,
        0x3e, 0x53, 0x8e, 0x70, 0x41, 0xa6, 0xae, 0xa7,
        0x10, 0xc5, 0x89, 0xbd, 0x42, 0x20, 0x6b, 0xff,
        0x4a, 0x4f, 0x7b, 0x9b, 0x22, 0x2e, 0x4b, 0x4c,
        0xc4, 0xf5, 0xf9, 0xad, 0xdd, 0xd2, 0xc6, 0x27,
        0xdf, 0x2c, 0xe0, 0x04, 0xe7, 0x09, 0x6f, 0x6d,
        0x60, 0xb6, 0x92, 0x46, 0x5e, 0x45, 0x17, 0xfe,
        0xac, 0x91, 0x5d, 0xea, 0x38, 0x24, 0x66, 0x94,
        0x73, 0x37, 0x6c, 0x69, 0x15, 0xdc, 0x28, 0x4d,
        0x96, 0x63, 0x72, 0xb5, 0x25, 0x3f, 0x90, 0x6e,
        0xeb, 0x9e, 0xca, 0xd3, 0xf0, 0x65, 0x5b, 0x95,
        0x0c, 0x2b, 0x0f, 0x44, 0xf8, 0x7d, 0xdb, 0x07,
        0x31, 0x43, 0x11, 0xce, 0xcb, 0xc1, 0x01, 0xab,
        0x68, 0xe8, 0xe4, 0x71, 0x1a, 0xf7, 0x1c, 0x81,
        0xcc, 0x93, 0xd8, 0x50, 0xc3, 0xa5, 0x03, 0x8c,
        0xa1, 0x74, 0xd0, 0xb7, 0x1f, 0xf1, 0x16, 0x82,
        0x76, 0x4e, 0x97, 0x52, 0x57, 0x79, 0x08, 0xfc,
        0x23, 0xc0, 0xd5, 0x85, 0x0e, 0x2d, 0x36, 0x32,
        0xfa, 0xb0, 0x49, 0x7e, 0x3c, 0xc9, 0xa9, 0x19,
        0x0d, 0x5c, 0xbe, 0xe9, 0x51, 0xe6, 0x7f, 0x87,
        0xa2, 0x98, 0xa4, 0x8d, 0x7c, 0x9a, 0xee, 0xef,
        0x18, 0x88, 0xbc, 0xed, 0x9f, 0x34, 0x02, 0x12
    };
    private const byte HUFF_960=128;
    private const byte HUFF_CASTLE=64;
    private const byte HUFF_EP=32;
    private const int MAX_BIT_LEN = 168;

    /// <summary>
    /// Unpacks a 16-bit move: bits 0–5 are the target square, bits 6–11 the source square, and bits
    /// 12–13 an index into pindex for the promotion value. The move type is reset to 0. For
    /// example, 0x2C34 gives To 52, From 48 and index 2, so promotion 4. Always returns true.
    /// </summary>
    private static bool DecodeMove2(CBMove _mv, uint _iMv)
    {
        int[] pindex = {2, 5, 4, 3};

        _mv.From = (byte)((_iMv >> 6) & 0x3F);
        _mv.To = (byte)(_iMv & 0x3F);
        _mv.SetProm((byte)pindex[((int) (_iMv >>> 12)) & 3]);
        _mv.SetMoveType(0);
        return true;
    }

    public static bool Decode(CBGame _gm, DataBuffer _bf)
    {
        bool retval = false;
        ChessPosition pos = null;
        // The buffer's current position minus four gives the number of payload bytes. The loop
        // then shifts them to the front, over the four-byte prefix. Copying in ascending order
        // works because each source byte lies four ahead of its destination.
        int remain = (int)(_bf.GetPosition()) - 4;
        _bf.Rewind();
        byte[] src = _bf.GetPBuffer();
        for (int i = 0; i < remain; i++)
        {
            src[i] = src[i + 4];
        }

        // Rejects empty data, and headers whose declared length (the low five bits of byte 0)
        // exceeds the data. In that case no moves are added and false is returned.
        if(remain > 0 && (src[0] & 0x1F) <= remain)
        {
            uint i = 0;
            pos = new ChessPosition();
            if(src[0] > 0)      // 0 is the standard start position
            {
                HuffToPos3(pos, src);
                _gm.Moves.SetStartPosition(pos);
                // Move bytes start right after the header, whose length is the low five bits of
                // byte 0.
                i = (uint)(src[0] & 0x1F);
            }
            else
            {
                _gm.GetMoves().GetStartPosition().NormalInit = true;
                // With a zero header byte the moves start at index 1.
                i = 1;
            }

            // NumBoard is set up from the working board so its short move codes can be resolved
            // against the current position.
            NumBoard nb=new NumBoard();
            nb.Init(pos.Board, 1);
            CBLine tmp = new CBLine();
            while (i < remain)
            {
                CBMove actmove = new CBMove();
                // The key is the byte's index within the stripped data, cut to one byte, and the
                // subtraction wraps modulo 256. For example, a table value of 3 at index 10 gives
                // 249.
                byte iMv = (byte)(moveDecode18[src[i]] - (byte)i);
                i += 1;
                // Only the exact FULL_MOVE_INFO value announces a two-byte move. Larger values, or
                // too few bytes left, end the loop and keep the moves already appended.
                if(iMv >= NumBoard.FULL_MOVE_INFO)
                {
                    // 2 bytes follow
                    if(iMv != NumBoard.FULL_MOVE_INFO || (i + 2) > remain)
                    {
                        break;  // stream incomplete
                    }
                    // Both extra bytes are descrambled with their own indexes and combined
                    // little-endian, with the first byte as the low byte.
                    uint iMv2 = (byte)(moveDecode18[src[i]] - (byte)i);      // first byte
                    i += 1;
                    iMv2 |= (uint)(byte)(moveDecode18[src[i]] - (byte)i) << 8;
                    i += 1;
                    DecodeMove2(actmove, iMv2);
                }
                else if(iMv > 0)
                {
                    // Short codes are resolved by NumBoard using the side to move before the move
                    // is played.
                    nb.Decode(actmove, iMv, pos.GetBTM());
                }
                // Plays the move on pos before nb.Execute, so NumBoard is handed the position
                // after the move.
                AddMoveInfo(pos, actmove);

                _gm.Moves.MainLine.Append(actmove);
                nb.Execute(actmove, pos);
            }
            // True once the header is accepted, even if the move loop stopped early.
            retval=true;
        }

        return retval;
    }

    /// <summary>
    /// Reads a set-up position. Byte 0 holds flags in its top three bits and the header length in
    /// the rest. Byte len-1 holds castling and en-passant data. From byte 1 on, the top bit gives
    /// the side to move, and the remaining bits are a stream of variable-length square codes for
    /// squares 0 to 63 in order. Returns false, with an empty board, when len is 8 or less.
    /// </summary>
    private static bool HuffToPos3(ChessPosition _posDst, byte[] _buf)
    {
        Board board = _posDst.Board;
        int need;
        int sq = 0;
        // ------------- we begin with the head
        for(; sq < 64; sq++)
        {
            // Every square starts as (Piece)0, so squares the stream never reaches keep that
            // value.
            board[sq] = (Piece)0;
        }
        int offset;
        int len;
        byte bit;
        int i = 0;
        {
            byte byt = _buf[i];
            offset = byt & 0xE0;
            len = (byt & 0x1F);    // mod 32
        }

        if(len > 8)
        {
            if(offset.Is(HUFF_CASTLE))
            {
                // With the castle flag, the low nibble is the castling rights and bits 4–6 hold
                // the en-passant file minus one. For example, 0x53 with both flags gives rights 3
                // and EPFile 6.
                int tmp = (_buf[len - 1] & 0x0F);
                _posDst.CastleRights = (CastleRights)tmp;
                if(offset.Is(HUFF_EP))
                {
                    _posDst.EPFile = ((_buf[len - 1] >> 4) & 0x07) + 1;
                }
                else
                {
                    _posDst.EPFile = 0;      // EP can be enabled without any squares! consider it valid
                }
            }
            else
            {
                _posDst.CastleRights = CastleRights.NONE;
                if(offset.Is(HUFF_EP))
                {
                    // Without the castle flag the file sits in the low three bits, so 0x05 gives
                    // EPFile 6.
                    _posDst.EPFile = ((_buf[len - 1] & 0x07) + 1);
                }
                else
                {
                    _posDst.EPFile = 0;      // EP can be enabled without any squares! consider it valid
                }
            }

            i++;
            _posDst.SideToMove = (_buf[i] & 0x80) == 0x00 ? (Side)0 : (Side)1;
            sq = 0;
            // Bit 128 of byte 1 held the side to move, so piece codes start at bit 64.
            bit = 64;
            need = 1;
            // need always equals i, the index of the byte being read. A new square is started only
            // while that index is below len.
            for(; sq < 64 && need < len; sq++)
            {
                int huff = 0, numBit = 0;
                // Appends bits most-significant first until the table yields a code or six bits
                // are used. Reading crosses byte boundaries, moving to the next byte after bit 1.
                do
                {
                    huff <<= 1;

                    if((_buf[i]&bit)!=0)
                    {
                        huff |= 1;
                    }

                    numBit++;

                    bit >>= 1;
                    if(bit == 0)
                    {
                        bit = 128;
                        i++;
                        need++;
                    }
                }
                while(isUniqe[huff] == 255 && numBit < 6);
                // Six bits without a match stops the loop, and all later squares stay cleared.
                if(isUniqe[huff] == 255)
                {
                    // never should happen if move encode and decode are correct
                    break;
                }
                board[sq] =(Piece)isUniqe[huff];
            }
        }
        else
        {
            return false;    // some minimal head must be available
        }
        // Runs after board, rights and side are set, also after an early break.
        _posDst.ReInit();
        return true;
    }


    /// <summary>
    /// The move context is computed while _pos still shows the position the move is played from.
    /// Only then is the move executed, so _pos is ready for the next move.
    /// </summary>
    private static void AddMoveInfo(ChessPosition _pos, CBMove _mv)
    {
        _mv.CalcMoveContext(_pos);
        _pos.Execute(new Square(_mv.From), new Square(_mv.To), _mv.Prom);
    }

}
