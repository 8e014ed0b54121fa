using System;
using System.IO;
using System.Windows.Forms;
using ExecuteManager;
using Xunit;

namespace ExecuteManager.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsOnTheSavedPanel()
		{
			Assert.NotNull(Ui.Main);
			Assert.Equal("Actions manager", Ui.StartLabel);
			Assert.True(Ui.Do(() => Ui.Main.Visible));
		}
	}
}
