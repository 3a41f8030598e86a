/*
 * Drives an in-world info terminal: it animates its screen texture, builds a short randomized
 * blurb about the building it is parented to, and opens the info screen with itself as the source.
 * Awake caches the Screen child, and Start looks up the parent BuildingManager and generates the
 * text once. After that, UpdateScreen scrolls the screen's tiling while the game is running. The
 * blurb is put together from four word lists chosen by the building's name meanings, unless the
 * name matches one of several fixed descriptions. getText and getParentBuilding expose the
 * results.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InfoTerminalManager : MonoBehaviour
{
    /// <summary>
    /// Child named Screen, found in Awake. UpdateScreen uses its renderer's material on every call,
    /// so the terminal must have that child.
    /// </summary>
    private Transform _screen;
    /// <summary>
    /// BuildingManager on the direct parent only, or null when there is no parent or the parent
    /// lacks one; in that case GenerateText does nothing.
    /// </summary>
    private BuildingManager _parentBuilding;
    private string _text;

    /// <summary>
    /// This placeholder stays as the result of getText whenever GenerateText returns early because
    /// no parent building was found.
    /// </summary>
    public InfoTerminalManager()
    {
        _text = "InfoTerminalDebugText";
    }

    public void Awake()
    {
        _screen = transform.FindChild("Screen");
    }

    public void Start()
    {
        // Only the immediate parent is checked, not further ancestors. The lookup has to come
        // before GenerateText, which reads _parentBuilding.
        if (transform.parent)
            _parentBuilding = (BuildingManager) transform.parent.GetComponent(typeof (BuildingManager));
        GenerateText();
    }

    /// <summary>
    /// Advances the screen's texture tiling by one step, and does nothing in any state other than
    /// Running, so the animation stops there.
    /// </summary>
    public void UpdateScreen()
    {
        if (GameStateMachine.instance.getstate() != GameState.Running)
            return;
        var mainTextureScale = _screen.renderer.material.mainTextureScale;
        // Each call adds 0.3 to the horizontal tiling. Once it passes 7, it wraps to 3 and the
        // vertical tiling gets a new whole value from 1 to 4. Starting from 3, the fourteenth call
        // reaches 7.2 and triggers the wrap.
        mainTextureScale.x = mainTextureScale.x + 0.3f;
        if (mainTextureScale.x > 7.0)
        {
            mainTextureScale.x = 3f;
            mainTextureScale.y = UnityEngine.Random.Range(1, 5);
        }
        // mainTextureScale is a Vector2 value, so the changed copy has no effect until it is
        // written back here.
        _screen.renderer.material.mainTextureScale = mainTextureScale;
    }

    public virtual string getText()
    {
        return _text;
    }

    public virtual BuildingManager getParentBuilding()
    {
        return _parentBuilding;
    }

    /// <summary>
    /// Registers this terminal with InfoGUI first, so it is already set when the state machine
    /// switches to the info state.
    /// </summary>
    public virtual void OpenInfo()
    {
        InfoGUI.instance.setInfoTerminal(this);
        GameStateMachine.instance.setstate_info();
    }

    /// <summary>
    /// Builds one sentence from four slots: verb, adjective, product and rumor. Each slot is keyed
    /// by one entry of the parent's name meanings, taken in cyclic order from a random start. The
    /// result can then be replaced by a fixed text for certain names.
    /// </summary>
    public virtual void GenerateText()
    {
        if (!_parentBuilding)
            return;
        var buildingName = _parentBuilding.getName();
        _text = string.Empty;
        // Singular names get a leading "The ", while plural names start with the bare name.
        if (!_parentBuilding.getNameIsPlural())
            _text = "The ";
        _text += buildingName + " specializes in ";
        var meanings = _parentBuilding.getNameMeanings();
        // Random.Range(0, 10) gives 0 to 9, and the modulo keeps the start inside the meanings
        // list, which therefore must hold at least one entry. With two meanings and a roll of 7,
        // index1 is 1 and the later slots use 0, 1 and 0.
        var index1 = UnityEngine.Random.Range(0, 10)%meanings.length;
        var meaning1 = (Meaning) meanings[index1];
        // A meaning of nothing is swapped for a random value from 0 to 5 cast to Meaning, so the
        // slot can still get a word list.
        if (meaning1 == Meaning.nothing)
            meaning1 = (Meaning) UnityEngine.Random.Range(0, 6);
        // The default is a single empty string. A meaning that matches no case therefore yields an
        // empty word, and the sentence just gets an extra space.
        string[] verbs = {string.Empty};
        switch (meaning1)
        {
            case Meaning.space:
                verbs = new[] {"constructing", "building", "orbiting", "launching"};
                break;
            case Meaning.weapons:
                verbs = new[] {"weaponizing", "fabbing", "creating", "manufacturing"};
                break;
            case Meaning.country:
                verbs = new[] {"nationalizing", "seizing", "defending"};
                break;
            case Meaning.tech:
                verbs = new[] {"designing", "fabbing", "constructing", "assembling", "3D printing"};
                break;
            case Meaning.biology:
                verbs = new[] {"growing", "splicing", "generating"};
                break;
            case Meaning.bank:
                verbs = new[]
                {
                    "purchasing", "hoarding", "selling", "uncovering", "discovering", "hiding"
                };
                break;
        }
        // Random.Range with int arguments excludes the upper bound, so the index is always inside
        // whichever array was chosen.
        _text += verbs[UnityEngine.Random.Range(0, verbs.Length)] + " ";
        // Each later slot steps one entry further through the meanings and wraps with the same
        // modulo; with a single meaning, all four slots use it.
        var index2 = (index1 + 1)%meanings.length;
        var meaning2 = (Meaning) meanings[index2];
        if (meaning2 == Meaning.nothing)
            meaning2 = (Meaning) UnityEngine.Random.Range(0, 6);
        string[] adjectives = {string.Empty};
        switch (meaning2)
        {
            case Meaning.space:
                adjectives = new[]
                {"epic", "spaced-based", "orbital", "flying", "Zero-G", "giant", "enormous", "gigantic"};
                break;
            case Meaning.weapons:
                adjectives = new[] {"lethal", "deadly", "'non-lethal'"};
                break;
            case Meaning.country:
                adjectives = new[] {"government", "national", "private"};
                break;
            case Meaning.tech:
                adjectives = new[]
                {"epic", "high-tech", "cutting-edge", "quantum", "tiny", "miniature", "quantum"};
                break;
            case Meaning.biology:
                adjectives = new[] {"biological", "human", "animal", "hybrid"};
                break;
            case Meaning.bank:
                adjectives = new[]
                {"lucrative", "expensive", "valuable", "sensitive", "secret", "hidden", "cryptographic"};
                break;
        }
        // The adjective pick works like the verb pick, including the empty-word fallback when no
        // case matches.
        _text += adjectives[UnityEngine.Random.Range(0, adjectives.Length)] + " ";
        var index3 = (index2 + 1)%meanings.length;
        var meaning3 = (Meaning) meanings[index3];
        if (meaning3 == Meaning.nothing)
            meaning3 = (Meaning) UnityEngine.Random.Range(0, 6);
        string[] products = {string.Empty};
        switch (meaning3)
        {
            case Meaning.space:
                products = new[]
                {"space stations", "orbital fortresses", "dwarf planets", "satellites", "megaconstructs"};
                break;
            case Meaning.weapons:
                products = new[] {"arms", "munitions", "weapons"};
                break;
            case Meaning.tech:
                products = new[]
                {"circuitry", "mechanisms", "mechs", "bots", "robots", "androids", "devices", "nanites"};
                break;
            case Meaning.biology:
                products = new[] {"wetware", "organs", "body parts", "eyes", "musculature", "DNA"};
                break;
            case Meaning.bank:
                products = new[] {"assets", "stocks", "bonds", "advertisements", "information", "info", "biz"};
                break;
            case Meaning.country:
                products = new[] {"territory", "citizens", "phyles"};
                break;
        }
        // The product ends the first sentence, and the rumor phrase then continues the fixed "They
        // are also rumored to " lead-in.
        _text += products[UnityEngine.Random.Range(0, products.Length)] + ". ";
        _text += "They are also rumored to ";
        var index4 = (index3 + 1)%meanings.length;
        var meaning4 = (Meaning) meanings[index4];
        if (meaning4 == Meaning.nothing)
            meaning4 = (Meaning) UnityEngine.Random.Range(0, 6);
        string[] rumors = {string.Empty};
        switch (meaning4)
        {
            case Meaning.space:
                rumors = new[]
                {
                    "cause large-scale environmental devastation.", "be building an ion cannon.",
                    "be getting reeeeeal weird up there in space.", "have secretly been in contact with aliens.",
                    "control the weather with satellites."
                };
                break;
            case Meaning.weapons:
                rumors = new[]
                {
                    "provide assassins for hire.", "create weapons outlawed by the Protocol.",
                    "test their inventions on transients.", "have invented the vuvuzela.",
                    "conceal the harmful radioactive effects of their products.",
                    "cyberize animals for use as guards and living weapons."
                };
                break;
            case Meaning.tech:
                rumors = new[]
                {
                    "be hiding a facility constructing giant robots.", "tinker with outlawed AI.",
                    "focus entirely on copying other corporation's technology.",
                    "introduce faults into devices they send to certain ethnic groups.",
                    "be researching a device that can cause targeted earthquakes of devastating magnitudes.",
                    "steal all manner of private data.",
                    "steal information through their customer's optical and auditory implants.",
                    "to have been the ones who shattered Neutrality on the old Net."
                };
                break;
            case Meaning.biology:
                rumors = new[]
                {
                    "attempt to control people via neuroimplants.", "cause large-scale environmental devastation.",
                    "harvest orphan organs.", "be controlled by gene-spliced lizard people.",
                    "experiment with outlawed human cloning.", "have caused the Grey Plague.",
                    "be the reason why everything tastes like chicken.",
                    "have created, but ultimately to have destroyed, adorable cat people."
                };
                break;
            case Meaning.bank:
                rumors = new[]
                {
                    "require that people use their bodies as loan collateral.",
                    "cause 'Natural' disasters in order to gouge nearby populations.",
                    "have been the ones who made the rent too damn high.",
                    "sell incriminating information on their own customers.",
                    "have built the company on corruption, sabotage and credit fraud.",
                    "charge even their own employees for parking."
                };
                break;
            case Meaning.country:
                rumors = new[]
                {
                    "foment rebellion in unfriendly nations and corporations.",
                    "research horrifing new medical procedures on their own citizens.",
                    "consider themselves perpetually at war with all other corporate entities.",
                    "use false-flag attacks to trick other corporations into asking for their help."
                };
                break;
        }
        _text += rumors[UnityEngine.Random.Range(0, rumors.Length)];
        // The random text is built first and then replaced wholesale when the name contains one of
        // these substrings. The checks run in order and the first match wins, so a name containing
        // two of them gets the earlier one. The random draws above still advance
        // UnityEngine.Random for these names. Some overrides prepend the actual building name,
        // while others are entirely fixed text.
        if (buildingName.Contains("Lizzip"))
            _text = string.Concat(buildingName,
                " specializes in creating top-of-the-line human-machine interfaces and cybernetics. This corporation has nearly cornered the market, which is not surprising given the rumor that they reportedly control people's buying habits via their implants.");
        else if (buildingName.Contains("Vinhcorp Pharma"))
            _text = string.Concat(buildingName,
                " is known primarily for P-H03N1X, a high demand drug that invigorates the body but sometimes turns people ginger. And evil.");
        else if (buildingName.Contains("Nap"))
            _text = string.Concat(buildingName,
                " serves advertisements to people against their will while they sleep. They are also rumored to be training sleeper agents disguised as cooks.");
        else if (buildingName.Contains("Marestorm"))
            _text = string.Concat(buildingName,
                " started off as Marestorm Games in the early '10s, but quickly transitioned to creating training simulations for private military corporations. Rumor has it their murderous work contains code untouched since 2014.");
        else if (buildingName.Contains("Smash/Riot"))
            _text = string.Concat(buildingName,
                " specializes in hostile cyberbrain takeovers utilizing their advanced Trisector module, which is rumored to now include accelerated cyberbrain defense piercing and control.");
        else if (buildingName.Contains("Pelagic"))
            _text = string.Concat(buildingName,
                " specializes both cyberpsace and high seas piracy. Their flagship is called The Luminux. Despite being cheerfully colorful, it is exceedingly dangerous.");
        else if (buildingName.Contains("W01Fx10"))
            _text = string.Concat(buildingName,
                "'s androids are rumored to contain secret assassination protocols. Supposedly, the stealthy androids will reduce their victims to piles of ash.");
        else if (buildingName.Contains("RhyssCorp"))
            _text = string.Concat(buildingName,
                " is a weapon manufacturing group specializing in exotic weaponry. These weapons are rumored to be unreliable, sometimes killing the user and anyone around them, but no hard evidence of this exists");
        else if (buildingName.Contains("Iwasa"))
            _text = string.Concat(buildingName,
                " deals in ancient Japanese weapons. They are also reported to be working on hush-projects cloning Musashi Miyamoto and other samurai for use as assassins.");
        else if (buildingName.Contains("Made in DNA"))
            _text = string.Concat(buildingName,
                " started as an adult science fiction focusing on transhuman themes, but quickly moved into making posthuman escort androids a reality.");
        else if (buildingName.Contains("Kactus"))
            _text =
                "Kactus Organizational Terrorism Protection! Do your Employees keep going Rogue? Gamify your workplace now! Reward menial tasks with our ‘XP’ system, monitor key strokes with our ‘Cheat prevention’ software then combine it with our automated hallway turrets and ‘Whack the mole’ corporate enforcement program and you can say goodbye to industrial espionage for good! Come try Kactus Games. A psych evaluation has never been so much fun!";
        else if (buildingName.Contains("Channel 4047"))
            _text =
                "Channel 4047 started on distributors like Youtube, but quickly moved to the EyeTron and CyberNet. Theories of exotic retention technology have been supported by anecdotes of people sitting mindlessly, staring Channel 4047 for hours, as if hypnotized.";
        else if (buildingName.Contains("Toma-Bot"))
            _text = string.Concat(buildingName,
                " specializes in creating semi-sentient mechanical lifeforms designed to take over menial tasks. Unfortunately, they sometimes attempt to replace their owners entirely.");
    }
}
