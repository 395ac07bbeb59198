/*
 * A quiz item made of one answer song and option songs. Assigning optionSongs rebuilds a parallel
 * options array, and each option carries its own answer state. IsValidQuestion requires an answer
 * and exactly four options that each have a song. answerSongId and optionSongIds reduce the
 * question to ids for storage.
 */
using System;
using Mmo;
using UnityEngine;

/// <summary>
/// 题目
/// </summary>
public class Question
{
    private SongDef[] _optionSongs;
    /// <summary>
    /// 题目状态
    /// </summary>
    public QuestionState state;

    /// <summary>
    /// 题目答案
    /// </summary>
    public SongDef answerSong;

    /// <summary>
    /// 选项和选项状态
    /// </summary>
    public QuestionOption[] options { get; set; }

    /// <summary>
    /// 题目答案 ID
    /// </summary>
    public int answerSongId => this.answerSong?.id ?? 0;
    
    /// <summary>
    /// /题目是否有效
    /// </summary>
    public bool IsValidQuestion
    {
        get
        {
            if (answerSong == null)
            {
                return false;
            }

            // The count of 4 is fixed here, separately from MissionManager's option count.
            if (options == null || options.Length != 4)
            {
                return false;
            }

            foreach (QuestionOption option in options)
            {
                if (option == null || option.songDef == null)
                {
                    return false;
                }
            }

            return true;
        }
    }

    public int[] optionSongIds
    {
        get
        {
            if (options == null)
            {
                return null;
            }
            int[] result = new int[options.Length];
            for (int i = 0; i < result.Length; i++)
            {
                // Throws NullReferenceException if an option's songDef is null.
                result[i] = this.options[i].songDef.id;
            }

            return result;
        }
    }

    /// <summary>
    /// 选项
    /// </summary>
    public SongDef[] optionSongs
    {
        get { return this._optionSongs; }
        set
        {
            this._optionSongs = value;
            // Assigning null keeps the previous options array.
            if (this._optionSongs != null)
            {
                QuestionOption[] qos = new QuestionOption[this._optionSongs.Length];
                for (var i = 0; i < qos.Length; i++)
                {
                    qos[i] = new QuestionOption(this._optionSongs[i]);
                }

                this.options = qos;
            }
        }
    }

    /// <summary>
    /// 答案是否正确
    /// </summary>
    public bool isAnswerCorrect =>this.state == QuestionState.Yes;

    public int GetRightAnswerIndex()
    {
        // Array.IndexOf returns -1 when the answer is not among the options. It throws
        // ArgumentNullException while _optionSongs is null.
        return Array.IndexOf(this._optionSongs, this.answerSong);
    }

    /// <summary>
    /// 设置回答状态
    /// </summary>
    /// <param name="optionIndex"></param>
    /// <param name="state"></param>
    public void SetOptionState(int optionIndex, QuestionState state)
    {
        // No bounds check is made, so an index outside the options array throws
        // IndexOutOfRangeException.
        this.options[optionIndex].state = state;
    }

    public override string ToString()
    {
        return ObjectUtils.ToStringReflection(this);
    }
}
