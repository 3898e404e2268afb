/*
 * Builds a random player title from CSV tables loaded in Awake and from play state gathered during
 * a round. Awake stores the component in instance and fills static tables; UpdateClothesSetName,
 * RegisterSkills and UpdateSkillCounter record worn clothing sets and skill use, which later
 * decide whether the Clothing and Cards sources are offered. GetRandomTitle lists the allowed
 * sources, picks one, takes its adjective pair and returns the positive or negative word depending
 * on whether the current stage was passed. With no source at all, the title is Loyal plus a noun
 * from obtained medals or from the default noun table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TitleManager : MonoBehaviour {
    /// <summary>
    /// Sources still eligible for the current title; GetRandomTitle rebuilds it and
    /// GetRandomAdjective shrinks it as sources are used.
    /// </summary>
    private static List<TitleSource> possibleAdjectiveSources = new List<TitleSource>();
    private static List<TitleAdjective> emotionTitleAdjectives = new List<TitleAdjective>();
    private static List<string> defaultNouns = new List<string>();
    private static List<LevelTitle> levelTitles = new List<LevelTitle>();
    /// <summary>
    /// Every clothing set from the table, keyed by set name, where the first row wins for a
    /// duplicate name; UpdateClothesSetName reuses each entry's count field as a per-set tally.
    /// </summary>
    private static Dictionary<string, ClothesTitle> clothingTitleDictionary = new Dictionary<string, ClothesTitle>();
    /// <summary>
    /// Distinct sets worn right now, each carrying how many worn pieces belong to it;
    /// GetTitleAdjectiveFromClothes may remove entries.
    /// </summary>
    private static List<ClothesTitle> currentClothesSet = new List<ClothesTitle>();
    private static List<SkillCounter> skillCounters = new List<SkillCounter>();
    /// <summary>
    /// Largest count among currentClothesSet, recomputed by UpdateClothesSetName.
    /// </summary>
    private static int highestClothingSetCount = 0;
    public enum TitleSource {Clothing,Cards,Level,Emotion,Medal};
    public static TitleManager instance;

    [System.Serializable]
    public class ClothesTitle {
        public string setName;
        public TitleAdjective titleAdjective;
        public int count;
        
        public ClothesTitle(string sName, string titleData) {
            this.setName = sName;
            this.titleAdjective = new TitleAdjective(titleData);
            this.count = 1;
        }      
    }

    public class LevelTitle {
        public int minLevel;
        public int maxLevel;
        public TitleAdjective titleAdjective {get; private set;}
        
        /// <summary>
        /// cols[0] holds an inclusive level range as min|max and cols[1] the raw adjective pair;
        /// for "1|10", levels 1 through 10 match. With fewer than two columns the title keeps zero
        /// bounds and a null adjective.
        /// </summary>
        public LevelTitle(string[] cols) {
            if(cols.Length <= 1) return;
            
            var levelSplit = CSVHelper.GetStringArrayBy(cols[0],"|");           
            this.minLevel = int.Parse(levelSplit[0]);
            this.maxLevel = int.Parse(levelSplit[1]);
            
            titleAdjective = new TitleAdjective(cols[1]);
        }
    }
    
    [System.Serializable]
    public class SkillCounter {
        public int counter;
        public string name = string.Empty;
        public TitleAdjective titleAdjective {get; private set;}

        public SkillCounter(string n)
        {
            name = n;
            // Takes the adjective pair from the card database entry found by this name at the
            // moment the counter is created.
            titleAdjective = CardDatabase.GetItem(n).titleAdjective;
        }
    }

    /// <summary>
    /// noRestriction lifts the play-state checks: clothing passes its check and picks from every
    /// table set, and cards need only one registered skill and pick at random.
    /// </summary>
    public bool noRestriction = false;
    public bool allowEmotionAdjective = true;
    public bool allowCardsAdjective = true;
    public bool allowLevelAdjective = true;
    public bool allowClothingAdjective = true;
    public bool allowMedalNoun = true;
    
    void Awake()
    {
        // The static tables outlive this component, so they are cleared before reading; otherwise
        // a second Awake would append every CSV row again.
        instance = this;

        possibleAdjectiveSources.Clear();
        emotionTitleAdjectives.Clear();
        defaultNouns.Clear();
        levelTitles.Clear();
        clothingTitleDictionary.Clear();
        currentClothesSet.Clear();
        highestClothingSetCount = 0;
        skillCounters.Clear();
       
        // These readers must run before any title is requested, since the static getters only read
        // what they fill.
        ReadLevelTitleDatabase();
        ReadClothesTitleDatabase();
        ReadEmotionTitleDatabase();
        ReadNounTitleDatabase();
    }
    
    public static string GetRandomTitle() {
        // Rebuilt on every call because GetRandomAdjective removes the source it used. Emotion and
        // Level are offered whenever allowed, while Clothing and Cards also need recorded play
        // state; instance must already be set by Awake.
        possibleAdjectiveSources.Clear();
        
        if(instance.allowEmotionAdjective) possibleAdjectiveSources.Add(TitleSource.Emotion);
        if(instance.allowLevelAdjective) possibleAdjectiveSources.Add(TitleSource.Level);
        if(instance.isClothingPossible && instance.allowClothingAdjective) possibleAdjectiveSources.Add(TitleSource.Clothing);
        if(instance.wasSkillUsedThisGame && instance.allowCardsAdjective) possibleAdjectiveSources.Add(TitleSource.Cards);
        
        return GenerateRandomTitle();
    }
    
    static string GenerateRandomTitle() {
        
        if(possibleAdjectiveSources.Count <= 0) {
            // Fallback when every source is disallowed or unavailable: localized Loyal, a space,
            // then a noun.
            return StringHelper.Localize("Loyal") + " " +  GetTitleNounFromMedal();

        }
        
        // The localized adjective is joined directly to the player's name; when the social user is
        // signed in, the platform user name replaces the stored display name.
        var Adjective = StringHelper.Localize( GetRandomAdjective());
        var name = MyInfo.myDisplayName;
        if (Social.localUser.authenticated)
            name = Social.localUser.userName;

        return Adjective + name;
    }

    static string GetRandomNoun() {
        return GetTitleNounFromMedal();
    }

    static string GetRandomAdjective() {
        var randomAdjective = string.Empty;
        
        // The integer Random.Range excludes its upper bound, so index covers every listed source;
        // two sources give 0 or 1.
        var index = Random.Range(0, possibleAdjectiveSources.Count);
        TitleSource source = possibleAdjectiveSources[index];
        TitleAdjective TA = null;
        
        // Each branch removes its source after use, so a later pick from the same list would come
        // from a different source.
        switch(source) {
            case TitleSource.Cards:
                TA = GetTitleAdjectiveFromCards();
                possibleAdjectiveSources.Remove(TitleSource.Cards);
                
                break;
            case TitleSource.Clothing:
                TA = GetTitleAdjectiveFromClothes();
                possibleAdjectiveSources.Remove(TitleSource.Clothing);

                break;
            case TitleSource.Level:
                TA = GetTitleAdjectiveFromLevel();
                possibleAdjectiveSources.Remove(TitleSource.Level);

                break;
            case TitleSource.Emotion:
                TA = GetTitleAdjectiveFromEmotion();
                possibleAdjectiveSources.Remove(TitleSource.Emotion);

                break;
        }
        
        // A passed stage gives the positive word and otherwise the negative one; TA stays null
        // only for Medal, which GetRandomTitle never adds, leaving the empty string.
        if(TA != null) {
            if(StageManager.currentStage.isPassedThisGameRound) return TA.getPositiveAdjective;
            else return TA.getNegativeAdjective;
        }
        
        return randomAdjective;
    }

    
    #region Emotion Title
    void ReadEmotionTitleDatabase() {
        TextAsset levelTitleDatabase = Resources.Load<TextAsset>("EmotionTitleDatabase");
        string[] lines = CSVHelper.SplitCsvToRows(levelTitleDatabase,false,false);

        // Row 0 is a header; the first column of each later row is a raw positive|negative pair.
        for(int i=1;i<lines.Length;++i) {
            string[] cols = CSVHelper.SplitCsvRow(lines[i]);
            string colString = cols[0];
            
            emotionTitleAdjectives.Add(new TitleAdjective(colString));
        }       
    }

    private static TitleAdjective GetTitleAdjectiveFromEmotion() {
        if (emotionTitleAdjectives.Count <= 0) {
            Debug.LogError("No Emotions were loaded from the database, returning default HAPPY.");
            // An empty table falls back to the default Happy/Sad pair.
            return new TitleAdjective();
        }

        return emotionTitleAdjectives[Random.Range(0,emotionTitleAdjectives.Count)];
    }
    #endregion
    
    #region Clothes Title
    void ReadClothesTitleDatabase() {
        TextAsset clothesTitleDatabase = Resources.Load<TextAsset>("ClothingTitleDatabase");
        string[] lines = CSVHelper.SplitCsvToRows(clothesTitleDatabase,false,false);

        for(int i=1;i<lines.Length;++i) {
            string[] cols = CSVHelper.SplitCsvRow(lines[i]);
            
            string setName = cols[0];
            // An empty set name ends the read, so rows after the first blank name are ignored; a
            // repeated name keeps its first row.
            if(setName == string.Empty) break;
            
            string titleRawData = cols[1];
            
            if(!clothingTitleDictionary.ContainsKey(setName)) {
                clothingTitleDictionary.Add(setName,  new ClothesTitle(setName,titleRawData));       
            }
        }
        
        if(clothingTitleDictionary.Count <= 0) Debug.LogError("Clothes title database is empty!");
    }

    /// <summary>
    /// Tallies worn pieces per set from ClothingChanger's list. A set's first occurrence resets its
    /// shared count to 1 and adds it to currentClothesSet, and later occurrences increment it; for
    /// A, A, B this gives A 2, B 1 and a highest of 2. Names missing from the table are skipped.
    /// </summary>
    public static void UpdateClothesSetName() {
        var names = ClothingChanger.instance.wearedClothingSetNames;
        
        // A null list leaves the previous tallies untouched.
        if(names == null) {
            Debug.LogWarning("clothingSEtNames is not set ");
            return;
        }

        highestClothingSetCount = 0;
        currentClothesSet.Clear();
        
        foreach(var name in names) {
            var setTitle = GetClothesTitleFromSetName(name);

            if(setTitle != null) {
                setTitle.count++;
                if(setTitle.count > highestClothingSetCount) highestClothingSetCount = setTitle.count;
            } else {
                if(clothingTitleDictionary.ContainsKey(name)) {
                    setTitle = clothingTitleDictionary[name];
                    setTitle.count = 1;
                    currentClothesSet.Add(setTitle);
                    if(setTitle.count > highestClothingSetCount) highestClothingSetCount = setTitle.count;
                } 
            }  
        }
    }

    /// <summary>
    /// Linear search over the sets already seen in this pass; null means this is the name's first
    /// occurrence.
    /// </summary>
    private static ClothesTitle GetClothesTitleFromSetName(string setName) {
        foreach(var set in currentClothesSet) {
            if(set.setName == setName) return set;
        }   
        
        return null;
    }

    private static TitleAdjective GetTitleAdjectiveFromClothes() {
        int index = 0;
        
        // Without restrictions, any table set may supply the adjective regardless of what is worn.
        if(instance.noRestriction) return clothingTitleDictionary.ElementAt(Random.Range(0,clothingTitleDictionary.Count)).Value.titleAdjective;
        
        // With several sets, those below the highest tally are dropped and one of the tied leaders
        // is chosen, so in the A, A, B case only A remains. This edits currentClothesSet, so later
        // calls see the pruned list.
        if (currentClothesSet.Count > 1) {
            // Iterating backwards keeps the earlier indices valid while entries are removed.
            for (int i = currentClothesSet.Count - 1; i >= 0; i--) {
                var set = currentClothesSet[i];
                if (set.count < highestClothingSetCount) currentClothesSet.Remove(set);
            }

            index = Random.Range(0,currentClothesSet.Count);
        }

        
        if (currentClothesSet.Count > 0) return clothingTitleDictionary[currentClothesSet[index].setName].titleAdjective;
        else {
            Debug.LogError("No Possible Set of clothes returning default Nude.");
            // No worn set is recorded, so a fixed nudist pair is used instead.
            return new TitleAdjective("NiceBodyNudist","ShameNudist");
        } 
             
    }
    
    /// <summary>
    /// Clothing qualifies only when some worn set has at least two pieces, unless noRestriction is
    /// on.
    /// </summary>
    bool isClothingPossible {
        get {
            if(noRestriction) return true;
            if(currentClothesSet.Count <= 0) return false;

            for(int i = 0; i< currentClothesSet.Count; i++) {
                var set = currentClothesSet[i];
                if(set.count >= 2) return true;
            }

            return false;
        }
    }
    #endregion
    
    #region Noun
    void ReadNounTitleDatabase() {
        TextAsset nounTitleDatabase = Resources.Load<TextAsset>("DefaultNounTitleDatabase");
        string[] lines = CSVHelper.SplitCsvToRows(nounTitleDatabase,false,false);
 
        for(int i=1;i<lines.Length;++i) {
            // The first column of each non-header row is one noun.
            string noun = CSVHelper.SplitCsvRow(lines[i])[0];       
            defaultNouns.Add(noun);
        }
        
        if(defaultNouns.Count <= 0) Debug.LogError("defaultNoun title database is empty!");
    }

    /// <summary>
    /// Prefers a noun from a randomly chosen medal in medalsObtainedNew; without such medals it
    /// picks a default noun, and Boy if that table is empty.
    /// </summary>
    private static string GetTitleNounFromMedal() {
        int medalCount = MedalDatabase.medalsObtainedNew.Count;

        
        if(medalCount > 0) return MedalDatabase.medalsObtainedNew[Random.Range(0,medalCount)].GetRandomTitleNoun();
        
        if(defaultNouns.Count <= 0) {
            Debug.LogError("Default Noun database was not properly loaded. Returning default noun Boy.");
            return "Boy";
        } 
        
        return defaultNouns[Random.Range(0,defaultNouns.Count)];
    }
    #endregion
    
    #region Level Title
    void ReadLevelTitleDatabase() {
        TextAsset levelTitleDatabase = Resources.Load<TextAsset>("LevelTitleDatabase");
        string[] lines = CSVHelper.SplitCsvToRows(levelTitleDatabase,false,false);
        
        for(int i=1;i<lines.Length;++i) {
            string[] cols = CSVHelper.SplitCsvRow(lines[i]);
            // Rows with fewer than two columns are skipped, so LevelTitle always receives both a
            // range and an adjective.
            if(cols.Length < 2)  continue;
            
            LevelTitle levelTitle = new LevelTitle(cols);
            levelTitles.Add(levelTitle);
        }
        
        if(levelTitles.Count <= 0) Debug.LogError("Level title database is empty!");
    }
    
    /// <summary>
    /// Returns the first row whose range contains the active character's level, with both ends
    /// inclusive, so overlapping ranges resolve to the earlier row; no match gives the default
    /// Happy/Sad pair.
    /// </summary>
    private static TitleAdjective GetTitleAdjectiveFromLevel() {
        foreach(var levelTitle in levelTitles) {
            if(CharacterManager.activeCharacterLevel <= levelTitle.maxLevel && CharacterManager.activeCharacterLevel >= levelTitle.minLevel) {
                return levelTitle.titleAdjective;
            }                       
        }               
        
        Debug.Log("LevelTitles was not filled from the csv, returning default Noob");
        return new TitleAdjective(); 
    }
    #endregion
    
    #region Cards Title
    /// <summary>
    /// Replaces all counters with one zero counter per non-null card; call it before
    /// UpdateSkillCounter, because the next registration discards earlier increments.
    /// </summary>
    public static void RegisterSkills(List<CardGameItem> skillCards) {
        skillCounters.Clear();
        
        foreach (var card in skillCards) {
            if (card != null) {
                skillCounters.Add(new SkillCounter(card.name));
            }
        }
    }

    /// <summary>
    /// Increments only the first counter with this name; unregistered names are ignored.
    /// </summary>
    public void UpdateSkillCounter(string n) {
        foreach(var skill in skillCounters) {
            if(skill.name == n) {
                skill.counter++;
                break;
            }
        }
    }

    private static TitleAdjective GetTitleAdjectiveFromCards() {
        TitleAdjective t;

        // Picks a random registered skill, or else the most used one; the strict greater-than
        // keeps the earlier card on ties, and with no use at all the first card wins.
        // skillCounters must not be empty, which wasSkillUsedThisGame ensures before Cards is
        // offered.
        if(instance.noRestriction) t = skillCounters[Random.Range(0,skillCounters.Count)].titleAdjective;
        else {
            SkillCounter mostUsed = skillCounters[0];
            foreach (var skillCounter in skillCounters) {
                if (skillCounter.counter > mostUsed.counter) mostUsed = skillCounter;
            }

            t = mostUsed.titleAdjective;
        }

        return t;
    }

    bool wasSkillUsedThisGame {
        get {
            // Cards qualify once any registered skill has been used at least once; under
            // noRestriction a single registration is enough.
            if(noRestriction) return skillCounters.Count > 0;
            
            foreach (var skill in skillCounters) {
                if(skill.counter > 0) return true;
            }

            return false;
        }
    }

    #endregion
}
