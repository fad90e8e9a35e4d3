/*
 * Holds four leaderboards (archives, sinking, prang and exercise), each kept as a full list and as
 * a separate entry for the player's own standing. Every property is a plain get/set over its
 * field. The getters return the stored array or object itself, and each field stays null until
 * something assigns it.
 */
using NetProto;
using UnityEngine;

public class RankData
{
    /// <summary>
    /// The four arrays hold whole boards in the order they are assigned; nothing here sorts, copies
    /// or checks their length.
    /// </summary>
    NetProto.Proto.rank_info[] archivesRank;
    NetProto.Proto.rank_info[] sinkingRank;
    NetProto.Proto.rank_info[] prangRank;
    NetProto.Proto.rank_info[] exerciseRank;
    /// <summary>
    /// The player's own entry for each board is stored apart from the arrays, so it can be set when
    /// the player is not in the listed rows.
    /// </summary>
    NetProto.Proto.rank_info mySelfArchivesRank;
    NetProto.Proto.rank_info mySelfSinkingRank;
    NetProto.Proto.rank_info mySelfPrangRank;
    NetProto.Proto.rank_info mySelfExerciseRank;
    public NetProto.Proto.rank_info MYSelfArchivesRank
    {
        get
        {
            return mySelfArchivesRank;
        }
        set
        {
            mySelfArchivesRank = value;
        }
    }
    public NetProto.Proto.rank_info MYSelfSinkingRank
    {
        get
        {
            return mySelfSinkingRank;
        }
        set
        {
            mySelfSinkingRank = value;
        }
    }
    public NetProto.Proto.rank_info MYSelfPrangRank
    {
        get
        {
            return mySelfPrangRank;
        }
        set
        {
            mySelfPrangRank = value;
        }
    }
    public NetProto.Proto.rank_info MYSelfExerciseRank
    {
        get
        {
            return mySelfExerciseRank;
        }
        set
        {
            mySelfExerciseRank = value;
        }
    }
    public NetProto.Proto.rank_info[] ArchivesRank
    {
        get
        {
            return archivesRank;
        }

        set
        {
            archivesRank = value;
        }
    }

    public NetProto.Proto.rank_info[] SinkingRank
    {
        get
        {
            return sinkingRank;
        }

        set
        {
            sinkingRank = value;
        }
    }

    public NetProto.Proto.rank_info[] PrangRank
    {
        get
        {
            return prangRank;
        }

        set
        {
            prangRank = value;
        }
    }

    public NetProto.Proto.rank_info[] ExerciseRank
    {
        get
        {
            return exerciseRank;
        }

        set
        {
            exerciseRank = value;
        }
    }
}
