using System.Linq;
using UnityEngine;
using Xunit;
using static Run;

/// <summary>The stand-in's rules that the jobs rest on: AP, piles, frames.</summary>
public class HostTests
{
    [Fact]
    public void CardNeedsApAndLeavesHand()
    {
        Battle();
        var card = Hand("S_Kail_3");
        B.AllyTeam.AP = 0;
        Assert.False(B.UseSkill(card, Foe));
        Assert.Contains(card, B.AllyTeam.Skills);
        B.AllyTeam.AP = 1;
        Assert.True(B.UseSkill(card, Foe));
        Assert.Equal(card, B.AllyTeam.Skills_UsedDeck.Single());
        Assert.Equal(1, Hero.Overload);
    }

    [Fact]
    public void EmptyDrawPileTakesDiscards()
    {
        Battle();
        var team = B.AllyTeam;
        team.Skills_UsedDeck.AddRange(team.Skills_Deck);
        team.Skills_Deck.Clear();
        int hand = team.Skills.Count, used = team.Skills_UsedDeck.Count;
        team.Draw(2);
        Assert.Equal((hand + 2, used - 2, 0), (team.Skills.Count, team.Skills_Deck.Count, team.Skills_UsedDeck.Count));
    }

    [Fact]
    public void FrameErrorsAreLogged()
    {
        New();
        InventoryManager.Reward(ItemBase.GetItem("Relic_Kail_1"));
        Fight();
        Debug.Logs.Clear();
        B.AllyTeam.Skills.Clear();
        B.Settle();
        Assert.Contains(Debug.Logs, l => l.Contains("ArgumentOutOfRangeException"));
    }
}
