/*
 * Exercises the emotion model. Agents loaded from JSON appraise events through their actions,
 * consequences and relations, log their emotions and mood on update, and survive a save and load.
 * The file also checks PAD vector arithmetic, the emotion catalogue, the personality baseline and
 * the mood octants. The last tests cover a body whose fluids and flesh drain and refill, and a
 * stack of callbacks. Log text is captured and parsed, so the logged wording and number format are
 * part of what is tested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Agents;
using Emotion;
using ni.ai.emotions;
using ni.serialization;
using ni.utils.debug;
using ni.utils.str;
using Xunit;

namespace Tests
{
	public class EmotionTests
	{
		private const string Separator = "*******************************\n";

		private static EmotionalAgent LoadAgent(int index)
		{
			// Reads the agents array from Agents/villagers, where index 0 is the hero, 1 the thief
			// and 2 the miller.
			JsonSerializer file = JsonSerializer.createFromTextFile(Str.create("Agents/villagers"), true);
			return EmotionalAgent.FromJson(file.getArray("agents").getItem(index));
		}

		[Fact]
		public void AgentsAppraiseEventsAndLogTheirMood()
		{
			EmotionalAgent hero = LoadAgent(0);
			EmotionalAgent thief = LoadAgent(1);
			EmotionalAgent miller = LoadAgent(2);
			EmotionManager manager = new EmotionManager();
			manager.AddAgent(hero);
			manager.AddAgent(thief);

			EmotionEvent theft = new EmotionEvent(Str.create("steal"), thief, miller);
			theft.AddConsequence(Str.create("goldLost"));
			theft.AddSourceConsequence(Str.create("goldGained"));
			hero.ReceiveEvent(theft);
			thief.ReceiveEvent(theft);

			// Each agent's report starts with the separator, so the first piece is empty and three
			// pieces mean two reports. The miller is not added to the manager and logs nothing.
			string[] reports = Support.CaptureLog(() => manager.update(1 / 60f, 1 / 60f)).Split(Separator);
			Assert.Equal(3, reports.Length);
			// The thief, added last, is ticked first: it is proud of its act and glad of the gold.
			Assert.Contains("actionEmotion = Pride\n", reports[1]);
			Assert.Contains("emotion = Joy\n", reports[1]);
			Assert.EndsWith("mood = Exuberant\n", reports[1]);
			// The hero reproaches a disliked thief and pities the liked miller (matched by faction);
			// its extrovert baseline keeps dominance positive.
			Assert.Contains("actionEmotion = Reproach\n", reports[2]);
			Assert.Contains("emotion = Pity\n", reports[2]);
			Assert.EndsWith("mood = Disdainful\n", reports[2]);

			// An update consumes the received events, so a second update logs nothing.
			Assert.Equal("", Support.CaptureLog(() => manager.update(1 / 60f, 1 / 60f)));

			// Saved and loaded again, the hero appraises the theft as before.
			JsonSerializer saved = new JsonSerializer();
			hero.serialize(saved);
			EmotionalAgent restored = EmotionalAgent.FromJson(JsonSerializer.createFromString(saved.ToString()));
			Assert.Same(hero.Race, restored.Race);
			restored.ReceiveEvent(theft);
			Assert.Equal(Separator + reports[2], Support.CaptureLog(() => restored.update(0f, 0f)));
		}

		[Fact]
		public void EmotionsScaleByRelationFoundByIdThenFactionThenRace()
		{
			EmotionalAgent judge = EmotionalAgent.FromJson(JsonSerializer.createFromString(
				"{\"id\":\"judge\",\"personality\":{},\"actions\":[{\"tag\":\"help\",\"praiseworthiness\":0.8}]," +
				"\"relations\":[{\"tag\":\"thief\",\"l\":-1},{\"tag\":\"guild\",\"l\":0.5},{\"tag\":\"elf\",\"l\":0.25}]}"));
			string[] sources =
			{
				"{\"id\":\"thief\",\"faction\":\"guild\",\"race\":\"elf\",\"personality\":{}}",
				"{\"id\":\"fence\",\"faction\":\"guild\",\"race\":\"elf\",\"personality\":{}}",
				"{\"id\":\"ranger\",\"faction\":\"wardens\",\"race\":\"elf\",\"personality\":{}}"
			};
			// The thief matches by id (-1), the fence by faction guild (0.5) and the ranger only
			// by race elf (0.25). The expected pleasure is 0.5 × 0.8 × liking, which gives -0.4
			// for the thief and 0.2 for the fence.
			double[] liking = { -1, 0.5, 0.25 };

			for (int i = 0; i < sources.Length; i++)
			{
				EmotionalAgent source = EmotionalAgent.FromJson(JsonSerializer.createFromString(sources[i]));
				judge.ReceiveEvent(new EmotionEvent(Str.create("help"), source, judge));
				string log = Support.CaptureLog(() => judge.update(0f, 0f));

				Assert.Contains("actionEmotion = Admiration\n", log);
				double pleasure = double.Parse(Regex.Match(log, @"vecAction = PAD\[pleasure=([^,]+),").Groups[1].Value, CultureInfo.CurrentCulture);
				Assert.Equal(0.5 * 0.8 * liking[i], pleasure, 6);
			}

			// A stranger matches no relation and moves nothing; a harm to the disliked thief is
			// gloated over as strongly as the thief is disliked.
			EmotionalAgent gloater = EmotionalAgent.FromJson(JsonSerializer.createFromString(
				"{\"id\":\"gloater\",\"personality\":{},\"relations\":[{\"tag\":\"thief\",\"l\":-0.5}]," +
				"\"consequences\":[{\"tag\":\"hurt\",\"desirability\":-0.8}]}"));
			EmotionEvent trip = new EmotionEvent(Str.create("trip"),
				EmotionalAgent.FromJson(JsonSerializer.createFromString("{\"id\":\"stranger\",\"personality\":{}}")),
				EmotionalAgent.FromJson(JsonSerializer.createFromString(sources[0])));
			trip.AddConsequence(Str.create("hurt"));
			gloater.ReceiveEvent(trip);
			string gloat = Support.CaptureLog(() => gloater.update(0f, 0f));
			Assert.Contains("emotion = Gloating\n", gloat);
			double joy = double.Parse(Regex.Match(gloat, @"vecConsequence = PAD\[pleasure=([^,]+),").Groups[1].Value, CultureInfo.CurrentCulture);
			// 0.3 × 0.8 × 0.5 = 0.12.
			Assert.Equal(0.3 * 0.8 * 0.5, joy, 6);
			Assert.Equal("", Support.CaptureLog(() => gloater.update(0f, 0f)));
		}

		[Fact]
		public void PadVectorArithmetic()
		{
			double combined = 2 / Math.PI * Math.Atan(2);
			PadVector a = new PadVector(0.5, 0.5, -0.5);
			// Components that sum to 1 come out as 2/π·atan(2), a sum of 0 stays 0, and a sum of
			// -1 gives the negative. Passing a as the target writes the result into a and returns
			// a.
			PadVector sum = a.Combine(new PadVector(0.5, -0.5, -0.5), null);
			Assert.Equal(combined, sum.Pleasure(), 9);
			Assert.Equal(0, sum.Arousal(), 9);
			Assert.Equal(-combined, sum.Dominance(), 9);
			Assert.Same(a, a.Combine(a, a));
			Assert.Equal(combined, a.Pleasure(), 9);

			PadVector v = new PadVector(1, -2, 3);
			// Scale changes v in place, so (1,-2,3) becomes (2,-4,6). With a target, into (1,1,1)
			// comes back as the same object with dominance 3, and v keeps its 6.
			Assert.Same(v, v.Scale(2));
			Assert.Equal(-4, v.Arousal());
			PadVector into = new PadVector(1, 1, 1);
			Assert.Same(into, v.Scale(3, into));
			Assert.Equal(3, into.Dominance());
			Assert.Equal(6, v.Dominance());

			// The distance is 1 + 4 + 4 = 9. Each unit component weighs SquaredTanh(1), so
			// (1,0,-1) has magnitude √(2·SquaredTanh(1)).
			Assert.Equal(9, new PadVector().DistanceSquared(new PadVector(1, 2, -2)), 9);
			Assert.Equal(Math.Pow(Math.Tanh(Math.PI / 2), 2), NormMath.SquaredTanh(1), 12);
			Assert.Equal(Math.Sqrt(2 * NormMath.SquaredTanh(1)), new PadVector(1, 0, -1).Magnitude(), 12);
		}

		[Fact]
		public void OccCatalogueAndPersonalityBaseline()
		{
			// ToPad hands out a copy, so scaling it leaves the catalogue's Joy at 0.4. Given a
			// target, ToPad fills that vector and returns it.
			EmotionType.Joy.ToPad().Scale(10);
			Assert.Equal(0.4, EmotionType.Joy.ToPad().Pleasure());
			PadVector reused = new PadVector();
			Assert.Same(reused, EmotionType.Anger.ToPad(reused));
			Assert.Equal(0.59, reused.Arousal());

			Personality traits = new Personality(1, 2, 3, 4, 5);
			Assert.Equal(4, AppraisalType.Joy.ComputeSimilarity(traits), 9);
			Assert.Equal(2, AppraisalType.Hate.ComputeSimilarity(traits), 9);

			Personality even = new Personality(0.5, 0.5, 0.5, 0.5, 0.5);
			// The baseline is built afresh on each call, so scaling one result by 0 does not
			// change the next.
			even.GetBaselineEmotion().Scale(0);
			PadVector baseline = even.GetBaselineEmotion();
			Assert.Equal(0.495, baseline.Pleasure(), 9);
			Assert.Equal(0.51, baseline.Arousal(), 9);
			Assert.Equal(0.35, baseline.Dominance(), 9);
		}

		[Fact]
		public void MoodMapperOctants()
		{
			Assert.Equal(MoodTypeEnum.Neutral, MoodMapper.GetMoodType(new PadVector()));
			MoodTypeEnum[] expected =
			{
				MoodTypeEnum.Exuberant, MoodTypeEnum.Dependent, MoodTypeEnum.Relaxed, MoodTypeEnum.Docile,
				MoodTypeEnum.Hostile, MoodTypeEnum.Anxious, MoodTypeEnum.Disdainful, MoodTypeEnum.Bored
			};
			for (int bits = 0; bits < 8; bits++)
			{
				// Bit 4 makes pleasure negative, bit 2 arousal and bit 1 dominance. So bits 0 is
				// (+,+,+) Exuberant and bits 5 is (-,+,-) Anxious.
				PadVector pad = new PadVector((bits & 4) != 0 ? -0.3 : 0.3, (bits & 2) != 0 ? -0.2 : 0.2, (bits & 1) != 0 ? -0.1 : 0.1);
				Assert.Equal(expected[bits], MoodMapper.GetMoodType(pad));
			}
			// A zero component counts as positive, so (0,0,-0.1) falls with (+,+,-) as Dependent,
			// while an all-zero vector is Neutral.
			Assert.Equal(MoodTypeEnum.Dependent, MoodMapper.GetMoodType(new PadVector(0, 0, -0.1)));
		}

		/// <summary>
		/// A subclass that sets the flesh and fluids reservoirs through Body's setters.
		/// </summary>
		private class TestBody : Body
		{
			public TestBody(Reservoir flesh, Reservoir fluids)
			{
				SetFlesh(flesh);
				SetFluids(fluids);
			}
		}

		[Fact]
		public void BodyDrainsAbsorbsAndDiesBelowTheLimit()
		{
			// Rates are per day: 86400 gives 1 per second and per unit of flesh.
			TestBody body = new TestBody(new Reservoir(10, 0.5, 1, 1, 864), new Reservoir(100, 0.3, 1, 0.5, 86400));
			// In one second fluids fall by the flesh amount, 10, to 90. Flesh loses 864/86400 per
			// unit, which is 0.1 in total, to 9.9.
			body.update(1);
			Assert.Equal(90, body.FluidsAmount, 9);
			Assert.Equal(9.9, body.FleshAmount, 9);
			// Absorbing 8 adds 4, and a large amount fills the reservoir only up to 100.
			body.AbsorbFluids(8);
			Assert.Equal(94, body.FluidsAmount, 9);
			body.AbsorbFluids(1000);
			Assert.Equal(100, body.FluidsAmount, 9);

			// Over four seconds fluids fall 4 × 9.9 = 39.6 to 60.4, and flesh falls 4 × 0.099 to
			// 9.504. Depletion is (100 − 60.4) / 100 = 0.396, and the body is dead. Once it is
			// dead nothing drains, and LifeSeconds stays at 1 + 4 = 5.
			body.update(4);
			Assert.False(body.IsAlive);
			Assert.Equal(60.4, body.FluidsAmount, 9);
			Assert.Equal(9.504, body.FleshAmount, 9);
			Assert.Equal(0.396, body.FluidsDepletion, 9);
			body.update(10);
			Assert.Equal(5, body.LifeSeconds);
			Assert.Equal(60.4, body.FluidsAmount, 9);

			TestBody starving = new TestBody(new Reservoir(10, 0.1, 1, 1, 43200), new Reservoir(100, 0.9, 1, 1, 1));
			starving.update(1);
			Assert.False(starving.IsAlive);

			// Construction rejects a first argument of 0, a second argument of 1 and a third
			// argument of 0.
			Assert.Throws<InvalidValueException>(() => new Reservoir(0, 0.3, 1, 1, 1));
			Assert.Throws<InvalidValueException>(() => new Reservoir(100, 1, 1, 1, 1));
			Assert.Throws<InvalidValueException>(() => new Reservoir(100, 0.3, 0, 1, 1));
		}

		[Fact]
		public void DelegateStackRunsOnlyTheTop()
		{
			List<string> ran = new List<string>();
			DelegateStack.Callback walk = () => ran.Add("walk");
			DelegateStack.Callback talk = () => ran.Add("talk");
			DelegateStack stack = new DelegateStack();
			stack.update();

			// A single pop after the second talk push already uncovers walk, and ReplaceAction
			// swaps the top for flee. Popping an empty stack throws.
			stack.PushAction(walk);
			stack.PushAction(talk);
			stack.PushAction(talk);
			stack.update();
			stack.PopAction();
			stack.update();
			stack.ReplaceAction(() => ran.Add("flee"));
			stack.update();
			stack.PopAction();
			stack.update();

			Assert.Equal(new[] { "talk", "walk", "flee" }, ran);
			Assert.Throws<InvalidOperationException>(() => stack.PopAction());
		}
	}
}
