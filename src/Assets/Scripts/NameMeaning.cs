/*
 * Pairs a name fragment with up to two Meaning tags and a plural flag. Every constructor drops
 * Meaning.nothing, so meanings can end up empty. plural stays false unless one of the isPlural
 * overloads is used.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NameMeaning
{
    public string text;
    public UnityScript.Lang.Array meanings;
    public bool plural;
    /// <summary>
    /// Set to true by each constructor and not read anywhere else in this class.
    /// </summary>
    private bool _initialized;

    public NameMeaning(string name, Meaning what1)
    {
        if (_initialized)
        {
        }
        else
            _initialized = true;
        text = name;
        meanings = new UnityScript.Lang.Array();
        // Passing nothing leaves meanings empty instead of storing the tag.
        if (what1 == Meaning.nothing)
            return;
        meanings.Add(what1);
    }

    public NameMeaning(string name, Meaning what1, Meaning what2)
    {
        if (_initialized)
        {
        }
        else
            _initialized = true;
        text = name;
        meanings = new UnityScript.Lang.Array();
        if (what1 != Meaning.nothing)
            meanings.Add(what1);
        // Either argument may be nothing, so this overload can store zero, one or two meanings, in
        // argument order.
        if (what2 == Meaning.nothing)
            return;
        meanings.Add(what2);
    }

    public NameMeaning(string name, Meaning what1, bool isPlural)
    {
        if (_initialized)
        {
        }
        else
            _initialized = true;
        text = name;
        meanings = new UnityScript.Lang.Array();
        if (what1 != Meaning.nothing)
            meanings.Add(what1);
        plural = isPlural;
    }

    public NameMeaning(string name, Meaning what1, Meaning what2, bool isPlural)
    {
        if (_initialized)
        {
        }
        else
            _initialized = true;
        text = name;
        meanings = new UnityScript.Lang.Array();
        if (what1 != Meaning.nothing)
            meanings.Add(what1);
        if (what2 != Meaning.nothing)
            meanings.Add(what2);
        plural = isPlural;
    }
}
