/*
 * Serializable data shapes for login replies and stored challenge progress. ConceptMap holds
 * episodes by key together with an energy cube count. Each Episode keeps exactly four Challenges,
 * whose concept grade can only stay the same or rise.
 */
using Teldavia;
using Teldavia.Persistence;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

#region CLASSES
[Serializable]
public class LoginInfo
{
    public StatusInfo status;
    public string token;
    public string api;
    public string assets_url;
    public string assets_version;
    public int id;
    public string name;
    public string role;
}

[Serializable]
public class ConceptChallenge
{
    public ConceptTypes concept;
    public string startDate;
    public string endDate;
}

[Serializable]
public class ConceptMap
{
    [SerializeField]
    public Dictionary<string, Episode> episodes = new Dictionary<string, Episode>();
    public int energyCubes;
    public string token = "";
}

[Serializable]
public class Episode
{
    [SerializeField, JsonProperty]
    private List<Challenges> challenges;

    public EpisodeLiberationTypes releaseType;

    public void CreateEmptyEpisodeData()
    {
        challenges = new List<Challenges>();
        for (int i = 1; i < 5; i++)
        {
            // Challenge ids run from 1 to 4, while the list is indexed 0 to 3. Each new entry
            // starts with grade 0 and DateTime.MinValue as its date.
            challenges.Add(new Challenges() { concept = 0, id = i, conceptDate = DateTime.MinValue.ToString()});
        }
    }
    public void SetConcept(int challenge, int concept, string date)
    {
        // A missing or wrongly sized list is replaced by four empty challenges, discarding any
        // entries it held.
        if (challenges == null || challenges.Count != 4)
        {
            CreateEmptyEpisodeData();
        }
        // Equal or higher grades overwrite the stored one. For example, with 2 stored, a new 1 is
        // ignored and a new 2 only refreshes the date.
        if (challenges[challenge].concept <= concept)
        {
            challenges[challenge].concept = concept;
            challenges[challenge].conceptDate = date;
        }
    }

    public int[] GetConcepts()
    {
        int[] concepts = new int[4];
        for (int i = 0; i < 4; i++)
        {
            concepts[i] = challenges[i].concept;
        }
        return concepts;
    }
}

[Serializable]
public class Challenges
{
    public int id;
    public int concept;
    public string conceptDate = "";
}

[Serializable]
public class ConceptWorld
{
    public ConceptEpisode[] episodes;
}

[Serializable]
public class ConceptEpisode
{
    public ConceptChallenge[] challenges;
}

[System.Serializable]
public class StatusInfo
{
    public ConnectionResponse code;
    public string message;
}

#endregion
