/*
 * Collects finishers on the master client and publishes their ranks and times to every player.
 * Each runner reaching the goal sends its play time here by RPC. The master then re-sorts all
 * records by time, writes each starting lane's rank and rebuilds the time list through UI_GameEnd.
 * It gives the first finisher the winner effects and ends the game for everyone once as many
 * runners have finished as joined. Set_StartMember must be called first so the lane order is
 * known.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class RaceGameEndService_Online : BaseGameEndDomainService
{
    private List<RunnerRecord> list_GoalRunner = new List<RunnerRecord>();

    /// <summary>
    /// The index in this array is the lane number written to the rank texts; null entries are
    /// skipped.
    /// </summary>
    private Player[] list_Runner_AtStart;

    private UI_GameEnd ui_GameEnd;

    const string winner_String = "<color=#FFFF00>You Win</color>";

    const string loser_String = "<color=#007FFF>You Lose</color>";

    void Start()
    {
        ui_GameEnd = FindObjectOfType<UI_GameEnd>();
    }

    [PunRPC]
    public override void GameEnd()
    {
        this.Display_EndButtons();
        this.NoDisplay_PushButton();
        this.Set_GameEnd();
    }

    [PunRPC]
    public void Registration_GoalRunner(float goal_time, Player goal_runner)
    {
        var runnerRecord = new RunnerRecord(goal_runner, goal_time);

        this.list_GoalRunner.Add(runnerRecord);

        // The whole list is re-sorted on every registration, so the published ranks cover all
        // finishers so far.
        RunnerRecord[] runnerRecords = this.Sort(list_GoalRunner.ToArray());

        for (int i = 0; i < this.list_Runner_AtStart.Length; i++)
        {
            if (this.list_Runner_AtStart[i] is not null)
            {
                Debug.Log(this.list_Runner_AtStart[i].NickName);

                int rank = Get_PlayerRank(runnerRecords, this.list_Runner_AtStart[i]);

                // Runners who have not finished get -1 and their rank text is left as it is.
                if (rank >= 0)
                {
                    this.ui_GameEnd.photonView.RPC("WriterRankInRane", RpcTarget.AllBuffered, i, rank);
                }
            }
        }

        // The time list is cleared and rewritten in full on each registration; because these RPCs
        // are buffered in order, a late joiner replays the same sequence and ends with the latest
        // list.
        this.ui_GameEnd.photonView.RPC("Reset_RankDisplay", RpcTarget.AllBuffered);

        foreach (var record in runnerRecords)
        {
            var rank = Get_PlayerRank(runnerRecords, record.Runnner);
            // For example, a first-ranked runner with 12.34 seconds gives "1: 12.3s " followed by
            // the nickname, because f1 keeps one decimal.
            string display_text = rank.ToString() + ": " + record.playTime.ToString("f1") + "s " + record.Runnner.NickName;

            this.ui_GameEnd.photonView.RPC("WriteRankDisplay", RpcTarget.AllBuffered, display_text, record.Runnner);
        }

        // Count is 1 only on the first registration, so the effects go only to the first finisher,
        // and the Player overload of RPC runs them on that client alone.
        if (this.list_GoalRunner.Count == 1)
        {
            this.photonView.RPC("Number1_Effect", this.list_GoalRunner[0].Runnner);
        }

        var join_count = FindObjectOfType<JoinPlayerDate>().Get_JoinPlayerCount();

        // The end RPC fires when the finish count equals the join count; registering the same
        // player twice also raises the count.
        if (join_count == this.list_GoalRunner.Count)
        {
            this.photonView.RPC("GameEnd", RpcTarget.AllBuffered);
        }

    }

    [PunRPC]
    void Number1_Effect()
    {
        this.Generation_PaperClacker();

        this.Set_GoalText(winner_String);

        this.Play_Audience();
    }

    /// <summary>
    /// Selection sort that repeatedly removes the fastest remaining record, so the result runs from
    /// lowest to highest time; 12.3, 10.1 and 11.0 come back as 10.1, 11.0, 12.3.
    /// </summary>
    private RunnerRecord[] Sort(RunnerRecord[] records)
    {
        List<RunnerRecord> recordsList = new List<RunnerRecord>(records);

        List<RunnerRecord> sortedList = new List<RunnerRecord>();

        while (recordsList.Count != 0)
        {
            RunnerRecord minValueRecord = this.Get_MinPlaytimeValue(recordsList.ToArray());

            recordsList.Remove(minValueRecord);

            sortedList.Add(minValueRecord);
        }

        return sortedList.ToArray();
    }

    /// <summary>
    /// 一番値が小さい要素を返す
    /// </summary>
    /// <param name="records"></param>
    /// <returns></returns>
    private RunnerRecord Get_MinPlaytimeValue(RunnerRecord[] records)
    {
        float minValue = records[0].playTime;

        int index = 0;

        for (int i = 1; i < records.Length; i++)
        {
            // The strict comparison keeps the earliest record on ties, so equal times stay in
            // registration order.
            if (minValue > records[i].playTime)
            {
                minValue = records[i].playTime;

                index = i;
            }
        }

        return records[index];
    }

    public void Set_StartMember(Player[] starting_member)
    {
        this.list_Runner_AtStart = starting_member;
    }

    /// <summary>
    /// プレイヤーの順位を返す
    /// 存在しない場合は、-1を返す
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    private int Get_PlayerRank(RunnerRecord[] goal_runners, Player player)
    {
        for (int i = 0; i < goal_runners.Length; i++)
        {
            if (goal_runners[i].Runnner == player)
            {
                // Ranks are one-based positions in the sorted array, and the player's first record
                // is the one counted.
                return i + 1;
            }
        }

        return -1;
    }
}
