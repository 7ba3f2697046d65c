/*
 * Records each new current scene until Caution and checks that boot passes through Prepare, Logo
 * and Caution in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void BootRunsPrepareThenLogoThenCaution()
		{
			if (Booted.Fresh(this)) return;
			var seen = new List<string>();
			using (var game = new Booted())
			{
				Engine.RunUntil(() =>
				{
					var id = Booted.Current;
					// An id is added only when it differs from the last one, so a scene held for
					// many frames appears once.
					if (id != null && (seen.Count == 0 || seen[seen.Count - 1] != id)) seen.Add(id);
					return id == "Caution";
				}, 900);
			}
			Assert.Equal(new[] { "Prepare", "Logo", "Caution" }, seen);
		}
	}
}
