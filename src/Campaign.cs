/*
 * Builds the campaign as an ordered list of chapter level definitions. LoadChapters always adds
 * five base chapters, then chapters 6 to 9 only when the matching DLC checks pass, and
 * getChapterByNumber reads that list by 1-based position. Each chapter builder starts from a
 * generated city level and sets reputation and efficiency goals. It may also replace the scripted
 * conversation list, and it adds DLC-gated equipment and vehicle ids to what can be bought.
 * LoadChapters must run before the count or the lookup is used, because chapters is null until
 * then.
 */
using System.Collections.Generic;
using Call911.GameLogic;
using Call911.General;
using UnityEngine;

public class Campaign
{
    /// <summary>
    /// Only LoadChapters fills this list. Each call builds it again from scratch, so loading twice
    /// does not duplicate chapters.
    /// </summary>
    List<LevelData> chapters;

    public List<Scenario> levelList = new List<Scenario>();

    internal List<string> citiesInSCR = new List<string>
    {
        "151364049",
        "153388690",
        "26819236",
        "61785451",
        "158368533",
        "campaign_miami",
        "150921144",
        "campaign_detroit",
        "158809705"
    };

    /// <summary>
    /// Count of loaded chapters, from 5 to 9 depending on the DLC checks.
    /// </summary>
    public int GetChaptersCount { get { return chapters.Count; } }

    /// <summary>
    /// Numbers start at 1, so chapter 1 is index 0. A number outside 1..count throws from the list
    /// indexer.
    /// </summary>
    public LevelData getChapterByNumber(int number)
    {
        return chapters[number - 1];
    }

    public void LoadChapters()
    {
        chapters = new List<LevelData>();

        chapters.Add(GetChapter_1());
        chapters.Add(GetChapter_2());
        chapters.Add(GetChapter_3());
        chapters.Add(GetChapter_4());
        chapters.Add(GetChapter_5());
        // Positions depend on ownership. If only the ELM check passes, the list holds chapters
        // 1–5, 7 and 9, so getChapterByNumber(6) returns the Miami chapter and the count is 7.
        if (GameContent.instance.hasDLCSaR())
        {
            chapters.Add(GetChapter_6());
        }
        if (GameContent.instance.hasDLCELM())
        {
            chapters.Add(GetChapter_7());
        }
        // The SaR check gates both chapter 6 and chapter 8, and the ELM check gates both 7 and 9.
        // Chapters behind one check are therefore always added or left out together.
        if (GameContent.instance.hasDLCSaR())
        {
            chapters.Add(GetChapter_8());
        }
        if (GameContent.instance.hasDLCELM())
        {
            chapters.Add(GetChapter_9());
        }
    }

    LevelData GetChapter_9()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateBoston();

        // This is the highest reputation goal among the DLC chapters at 90. The ve_polcannon id
        // depends on the ELM check, which LoadChapters already requires before calling this
        // builder.
        lvlData.endConditions.reputationBorder = 90;
        lvlData.endConditions.efficiency = 70;
        if (GameContent.instance.hasDLCELM())
        {
            lvlData.buyableVehicle.Add("ve_polcannon");
        }
        return lvlData;
    }

    LevelData GetChapter_8()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateDetroit();

        // Detroit adds no buyable ids here; only its goals change from the generated level.
        lvlData.endConditions.reputationBorder = 80;
        lvlData.endConditions.efficiency = 70;
        return lvlData;
    }

    LevelData GetChapter_7()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateMiami();

        lvlData.endConditions.reputationBorder = 70;
        lvlData.endConditions.efficiency = 70;
        // Miami adds e_riotcont and ve_prisont when the ELM check passes. As with chapter 9, that
        // check already held when LoadChapters called this builder.
        if (GameContent.instance.hasDLCELM())
        {
            lvlData.buyableEquipent.Add("e_riotcont");
            lvlData.buyableVehicle.Add("ve_prisont");
        }
        return lvlData;
    }

    LevelData GetChapter_6()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateAnchorage();

        lvlData.endConditions.reputationBorder = 60;
        lvlData.endConditions.efficiency = 65;
        // Anchorage adds e_termo and ve_policevan under the same SaR check that LoadChapters used
        // to include it.
        if (GameContent.instance.hasDLCSaR())
        {
            lvlData.buyableEquipent.Add("e_termo");
            lvlData.buyableVehicle.Add("ve_policevan");
        }
        return lvlData;
    }

    LevelData GetChapter_5()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateWashington();
        // A new ScenarioConversations replaces whatever the generator set, so only the specs added
        // below are used for this chapter.
        lvlData.scenarioConversations = new ScenarioConversations();

        // Each spec takes a conversation id and two integers, and some also take a list of string
        // keys as a fourth argument. Here the integer pairs run 0–2 and 0–4, with no pair
        // repeated.
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa3", 0, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10_3", 0, 1, new List<string> { "wheny", "injured1", "injured2", "carsno", "cars1", "whoi", "whoother" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11_2", 0, 2, new List<string> { "2", "whenm", "whenh", "injured1", "injured2", "finea", "way" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13_2", 0, 3, new List<string> { "faintno", "breathno", "drunkyes", "breathsmell", "breathno" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen14", 0, 4, new List<string> { "w1", "w3" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 1, 0, new List<string> { "now", "idk", "gta" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20_2", 1, 1, new List<string> { "2b", "garbage", "garage", "burnout", "cause1", "teens" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa1", 1, 2));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 1, 3, new List<string> { "weeks", "headache", "othersym", "noeat", "burritoeat" }));
        // gen20_2 and gen16 appear a second time with different key lists, so one conversation id
        // can be scheduled more than once.
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20_2", 2, 0, new List<string> { "room", "garage", "2b" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 2, 1, new List<string> { "now", "ok", "ok2", "gta", "parking", "hour" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10", 2, 2, new List<string> { "whenm", "whenh", "injured1", "injured2" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen22", 2, 3, new List<string> { "2", "2b", "side", "mall", "illegal", "blocking", "myspot", "nospace", "privat" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa2", 2, 4));

        // A reputation goal of 100 is the highest of all chapters; the efficiency goal is 60.
        lvlData.endConditions.reputationBorder = 100;
        lvlData.endConditions.efficiency = 60;
        // Each DLC block only adds ids. With SpecialResources and the SaR check both passing, four
        // equipment ids and two vehicle ids join the generated level's lists.
        if (GameContent.instance.hasDLCSpecialResources())
        {
            lvlData.buyableEquipent.Add("e_defuse");
            lvlData.buyableEquipent.Add("e_firesuit");
            lvlData.buyableVehicle.Add("ve_swatvan");
            lvlData.buyableVehicle.Add("ve_polhelibig");
        }
        if (GameContent.instance.hasDLCSaR())
        {
            lvlData.buyableEquipent.Add("e_drone");
            lvlData.buyableEquipent.Add("e_nightvision");
        }
        return lvlData;
    }

    LevelData GetChapter_4()
    {
        LevelData lvlData;
        // San Francisco keeps the generator's conversations, as do chapters 6 to 9. Like every
        // chapter after 3, it leaves endCityAfterDuties as generated.
        lvlData = LevelDataGenerator.generateSanFrancisco();

        lvlData.endConditions.reputationBorder = 70;
        // An efficiency goal of 50 matches chapters 1 and 3; chapter 2 is lower at 40.
        lvlData.endConditions.efficiency = 50;
        if (GameContent.instance.hasDLCSpecialResources())
        {
            lvlData.buyableEquipent.Add("e_defib");
            lvlData.buyableVehicle.Add("ve_ladder");
            lvlData.buyableVehicle.Add("ve_firehosp");
        }
        if (GameContent.instance.hasDLCFirstResponse())
        {
            lvlData.buyableEquipent.Add("e_firemask");
        }
        if (GameContent.instance.hasDLCSaR())
        {
            lvlData.buyableEquipent.Add("e_searchvest");
            lvlData.buyableVehicle.Add("ve_searchheli");
        }
        return lvlData;
    }

    LevelData GetChapter_3()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateChicago();
        lvlData.scenarioConversations = new ScenarioConversations();

        // The first integers here run 0–2 and the second ones 0–3, except for slot (2, 4), used by
        // alb3.
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 0, 0, new List<string> { "2b", "2c", "idk", "hour", "shop", "parking" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb2", 0, 1));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13", 0, 2, new List<string> { "faintyes", "drunkno", "breathno", "breathy", "injuriesyes" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb1", 0, 3));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ch1", 1, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb4", 1, 1));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20", 1, 2, new List<string> { "garbage", "garage" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("107", 1, 3));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("bribe", 2, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11", 2, 1, new List<string> { "wheny", "2b", "injured0", "way2", "way1", "fineb", "finea" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny3", 2, 2));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen14", 2, 3, new List<string> { "w1", "w2" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb3", 2, 4));

        // Chapters 2 and 3 set this to 3, and chapter 1 sets it to 1.
        lvlData.endCityAfterDuties = 3;
        lvlData.endConditions.reputationBorder = 40;
        lvlData.endConditions.efficiency = 50;
        if (GameContent.instance.hasDLCSpecialResources())
        {
            // Chicago's SpecialResources ids, such as e_shotgun and ve_speedcar, are added to any
            // from the generated level rather than replacing them.
            lvlData.buyableEquipent.Add("e_shotgun");
            lvlData.buyableEquipent.Add("e_dog");
            lvlData.buyableVehicle.Add("ve_speedcar");
            lvlData.buyableVehicle.Add("ve_medbike");
        }
        if (GameContent.instance.hasDLCFirstResponse())
        {
            lvlData.buyableEquipent.Add("e_chestcomp");
        }
        return lvlData;
    }

    LevelData GetChapter_2()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateAlbuquerque();
        lvlData.scenarioConversations = new ScenarioConversations();

        // Chapter 2 schedules twelve specs, four for each first integer 0, 1 and 2.
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("53", 0, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own79", 0, 1));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("68", 0, 2));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 0, 3, new List<string> { "weeks", "headache", "othersym", "noeat", "burritoeat" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("steve", 1, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen21", 1, 1, new List<string> { "running", "three", "four", "bottle", "knife", "light", "heavy", "calmno", "police1n" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny1", 1, 2));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny2", 1, 3));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ch4", 2, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own67", 2, 1));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("102", 2, 2));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen18", 2, 3, new List<string> { "3", "4", "fight", "noises", "idk", "family" }));

        lvlData.endCityAfterDuties = 3;
        lvlData.endConditions.reputationBorder = 30;
        lvlData.endConditions.efficiency = 40;
        // There are three separate DLC checks here. Owning all three adds e_taser, e_exting and
        // e_peppers, plus ve_unmarked and ve_quad.
        if (GameContent.instance.hasDLCSpecialResources())
        {
            lvlData.buyableEquipent.Add("e_taser");
            lvlData.buyableVehicle.Add("ve_unmarked");
        }
        if (GameContent.instance.hasDLCFirstResponse())
        {
            lvlData.buyableEquipent.Add("e_exting");
            lvlData.buyableVehicle.Add("ve_quad");
        }
        if (GameContent.instance.hasDLCELM())
        {
            lvlData.buyableEquipent.Add("e_peppers");
        }
        return lvlData;
    }

    LevelData GetChapter_1()
    {
        LevelData lvlData;
        lvlData = LevelDataGenerator.generateKapolei();
        lvlData.scenarioConversations = new ScenarioConversations();

        // Chapter 1 uses only first integer 0, with four specs.
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("97", 0, 0));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("81", 0, 1));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen12", 0, 2, new List<string> { "child", "empty", "emptymed" }));
        lvlData.scenarioConversations.conversationsSpec.Add(new ConversationSpec("chris", 0, 3));

        // These are the lowest settings in the campaign: reputation goal 10 and endCityAfterDuties
        // 1.
        lvlData.endConditions.reputationBorder = 10;
        lvlData.endCityAfterDuties = 1;
        lvlData.endConditions.efficiency = 50;
        if (GameContent.instance.hasDLCSpecialResources())
        {
            lvlData.buyableVehicle.Add("ve_bicycle");
        }
        if (GameContent.instance.hasDLCFirstResponse())
        {
            lvlData.buyableVehicle.Add("ve_horse");
        }

        // Starting gear: both ids must resolve in GameContent before LoadChapters runs, because
        // the EquipmentInstance constructor reads type.id and fails on null.
        lvlData.unassignedEquipent.Add(new EquipmentInstance(GameContent.instance.getEquipmentTypeById("e_firstmedkit")));
        lvlData.unassignedEquipent.Add(new EquipmentInstance(GameContent.instance.getEquipmentTypeById("e_pistol")));

        return lvlData;
    }
}
