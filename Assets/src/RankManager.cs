/*
 * Defines the DynamoDB-mapped score records used by the leaderboard, a display row built from
 * them, and a rank source that returns generated rows. User, EndlessScore and NormalScore carry
 * table and key attributes for the object-persistence model. Each of them also has DoParse, which
 * fills the object from a raw attribute map returned by the low-level client. RankData flattens
 * any of these records into the id, name, head, rank and score that one list row needs, and marks
 * the row that belongs to the current player. RankManager builds its rows locally instead of
 * reading them from a table.
 */
using Amazon.DynamoDBv2.DataModel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keyed by UserId plus GameTitle, so a player has a separate record for each title. Crown is the
/// value the crown ranking shows for each player.
/// </summary>
[DynamoDBTable("Users")]
public class User
{
    [DynamoDBHashKey]
    public string UserId { get; set; }

    [DynamoDBRangeKey]
    public string GameTitle { get; set; }

    [DynamoDBProperty]
    public string NickName { get; set; }

    [DynamoDBProperty]
    public string UserHead { get; set; }

    [DynamoDBProperty]
    public string RegionName { get; set; }

    [DynamoDBProperty]
    public int Crown { get; set; }

    [DynamoDBProperty]
    public System.DateTime CreateDateTime { get; set; }

    [DynamoDBProperty]
    public System.DateTime LastLoginDateTime { get; set; }

    [DynamoDBProperty]
    public Dictionary<string, int> NormalScore { get; set; }

    [DynamoDBProperty]
    public Dictionary<string, int> EndlessScore { get; set; }

    /// <summary>
    /// Copies only the keys present in the map, so absent attributes keep their current values. The
    /// NormalScore and EndlessScore maps are not read here. Numbers arrive as text in N and strings
    /// in S.
    /// </summary>
    public void DoParse(Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> item)
    {
        if (item.ContainsKey("UserId"))
        {
            this.UserId = item["UserId"].S;
        }
        if (item.ContainsKey("GameTitle"))
        {
            this.GameTitle = item["GameTitle"].S;
        }


        if (item.ContainsKey("Crown"))
        {
            int crowns = 0;
            // If N does not parse as an int, for example non-numeric text or a value past int
            // range such as 3000000000, Crown keeps its previous value and nothing is thrown.
            if (int.TryParse(item["Crown"].N, out crowns))
            {
                this.Crown = crowns;
            }
        }

        if (item.ContainsKey("UserHead"))
        {
            this.UserHead = item["UserHead"].S;
        }

        if (item.ContainsKey("NickName"))
        {
            this.NickName = item["NickName"].S;
        }

        if (item.ContainsKey("RegionName"))
        {
            this.RegionName = item["RegionName"].S;
        }

        if (item.ContainsKey("CreateDateTime"))
        {
            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // text it cannot read, which also skips the LastLoginDateTime step below.
            this.CreateDateTime = System.Convert.ToDateTime(item["CreateDateTime"].S);
        }

        if (item.ContainsKey("LastLoginDateTime"))
        {
            this.LastLoginDateTime = System.Convert.ToDateTime(item["LastLoginDateTime"].S);
        }
    }

}

/// <summary>
/// One record per player and song in endless mode, keyed by UserId and then SongId. TopScore is the
/// value the endless song ranking shows.
/// </summary>
[DynamoDBTable("EndlessScore")]
public class EndlessScore
{

    [DynamoDBHashKey]
    public string UserId { get; set; }

    [DynamoDBRangeKey]
    public string SongId { get; set; }

    [DynamoDBProperty]
    public int TopScore { get; set; }

    [DynamoDBProperty]
    public System.DateTime TopScoreDateTime { get; set; }

    [DynamoDBProperty]
    public string NickName { get; set; }

    [DynamoDBProperty]
    public string UserHead { get; set; }

    [DynamoDBProperty]
    public string RegionName { get; set; }


    /// <summary>
    /// Follows the same pattern as User.DoParse: present keys overwrite, while absent keys and an
    /// unparsable TopScore leave the old values. A bad TopScoreDateTime string throws and skips the
    /// fields after it.
    /// </summary>
    public void DoParse(Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> item)
    {
        if (item.ContainsKey("SongId"))
        {
            this.SongId = item["SongId"].S;
        }
        if (item.ContainsKey("UserId"))
        {
            this.UserId = item["UserId"].S;
        }
        if (item.ContainsKey("TopScore"))
        {
            int crowns = 0;
            if (int.TryParse(item["TopScore"].N, out crowns))
            {
                this.TopScore = crowns;
            }
        }

        if (item.ContainsKey("TopScoreDateTime"))
        {
            this.TopScoreDateTime = System.Convert.ToDateTime(item["TopScoreDateTime"].S);
        }

        if (item.ContainsKey("UserHead"))
        {
            this.UserHead = item["UserHead"].S;
        }
        if (item.ContainsKey("NickName"))
        {
            this.NickName = item["NickName"].S;
        }

        if (item.ContainsKey("RegionName"))
        {
            this.RegionName = item["RegionName"].S;
        }
    }

}


/// <summary>
/// Normal-mode counterpart of EndlessScore, with the same keys and fields. It feeds the normal song
/// ranking.
/// </summary>
[DynamoDBTable("NormalScore")]
public class NormalScore
{
    [DynamoDBHashKey]
    public string UserId { get; set; }

    [DynamoDBRangeKey]
    public string SongId { get; set; }

    [DynamoDBProperty]
    public int TopScore { get; set; }

    [DynamoDBProperty]
    public System.DateTime TopScoreDateTime { get; set; }

    [DynamoDBProperty]
    public string NickName { get; set; }

    [DynamoDBProperty]
    public string UserHead { get; set; }

    [DynamoDBProperty]
    public string RegionName { get; set; }

    /// <summary>
    /// Parses in the same order with the same rules as EndlessScore.DoParse, so the two methods
    /// should change together.
    /// </summary>
    public void DoParse(Dictionary<string, Amazon.DynamoDBv2.Model.AttributeValue> item)
    {
        if (item.ContainsKey("SongId"))
        {
            this.SongId = item["SongId"].S;
        }
        if (item.ContainsKey("UserId"))
        {
            this.UserId = item["UserId"].S;
        }
        if (item.ContainsKey("TopScore"))
        {
            int crowns = 0;
            if (int.TryParse(item["TopScore"].N, out crowns))
            {
                this.TopScore = crowns;
            }
        }

        if (item.ContainsKey("TopScoreDateTime"))
        {
            this.TopScoreDateTime = System.Convert.ToDateTime(item["TopScoreDateTime"].S);
        }
        if (item.ContainsKey("UserHead"))
        {
            this.UserHead = item["UserHead"].S;
        }
        if (item.ContainsKey("NickName"))
        {
            this.NickName = item["NickName"].S;
        }

        if (item.ContainsKey("RegionName"))
        {
            this.RegionName = item["RegionName"].S;
        }
    }
}


/// <summary>
/// One display row shared by the song rankings and the crown ranking. userScore holds either a top
/// score or a crown count, depending on the source.
/// </summary>
public class RankData
{
    public string userId;
    public string userName;
    public string userHead;
    public int userScore;
    public int rankNum;
    public bool isSelf;

    public RankData(string _userId,string _userName,string _userHead,int _rankNum,int _userScore)
    {
        userId=_userId;
        userName=_userName;
        userHead=_userHead;
        userScore=_userScore;
        rankNum=_rankNum;
        // Compared once at construction, so a row built before GameState.ServerUUID is set stays
        // unmarked.
        isSelf=_userId==GameState.ServerUUID;
    }
}
public class RankManager: MonoSingleton<RankManager>
{
    public void Initialize()
    {
        
    }

    public void Request()
    {
        
    }

    /// <summary>
    /// Ignores type and returns 50 rows with ids "0" to "49", a rank equal to the index and a score
    /// of the index plus 1000. For example, i = 7 gives id "7", rank 7 and score 1007. Ranks here
    /// start at 0, while the panel numbers from 1.
    /// </summary>
    public List<RankData> GetRankData(RankType type)
    {
        List<RankData> rankDataList = new List<RankData>();
        for (int i = 0; i < 50; ++i)
        {
            rankDataList.Add(new RankData(i.ToString(), "User Name", "", i, i + 1000));
        }
        return rankDataList;
    }
}
