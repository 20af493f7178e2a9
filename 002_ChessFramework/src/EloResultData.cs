using System;

namespace ChessFrameWork
{
    /// <summary>
    /// Slots of the per rating type arrays (RatingType.TOTAL_COUNT of them): the rating types in the
    /// order RatingType declares them; a variant's slot is taken with or without its clock bit.
    /// </summary>
    public static class EloResultData
    {
        public static int GetArrayIndex(RatingType _type)
        {
            switch (_type)
            {
                case RatingType.BULLET: return 0;
                case RatingType.BLITZ: return 1;
                case RatingType.SLOW: return 2;
                case RatingType.ENGINE: return 3;
                case RatingType.CENTAUR: return 4;
                case RatingType.VARIANT_CHESS_960: case RatingType.CHESS_960: return 5;
                case RatingType.VARIANT_GIVEAWAY: case RatingType.GIVEAWAY: return 6;
                case RatingType.VARIANT_TWIN_CHESS: case RatingType.TWIN_CHESS: return 7;
                case RatingType.ENGINE_SLOW: return 8;
                case RatingType.ENGINE_BULLET: return 9;
                case RatingType.VARIANT_OUK_CHATRANG: case RatingType.OUK_CHATRANG: return 10;
                case RatingType.SPECIAL_RATING: return 11;
                default: throw new ArgumentOutOfRangeException(nameof(_type));
            }
        }
    }
}
