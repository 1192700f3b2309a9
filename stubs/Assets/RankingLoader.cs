// Replaces naichilab's unityroom ranking asset (RankingLoader): a local board stands in for the online ranking server.
using System.Collections.Generic;
using UnityEngine;

namespace naichilab
{
    public class RankingLoader
    {
        public static RankingLoader Instance { get; } = new RankingLoader();

        readonly Dictionary<int, List<double>> boards = new Dictionary<int, List<double>>();

        // Keeps the score on the board, best first, and prints the board as the ranking shown.
        public void SendScoreAndShowRanking(double score, int boardId)
        {
            if (!boards.TryGetValue(boardId, out var board)) boards[boardId] = board = new List<double>();
            board.Add(score);
            board.Sort((a, b) => b.CompareTo(a));
            Debug.Log("Ranking " + boardId + ":");
            for (int i = 0; i < board.Count; i++) Debug.Log((i + 1) + ". " + board[i]);
        }
    }
}
