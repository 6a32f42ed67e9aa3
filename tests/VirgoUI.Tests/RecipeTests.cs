/*
 * Drives the recipe manager's folder and recipe calls on the shared RT server and checks the
 * results through its listings. It also tests the tree builder, which turns backslash-separated
 * names into nested nodes. The chamber tests delete what they create, so the recipe folder ends as
 * it began.
 */
using System.Linq;
using VirgoUI.Client.Models.PMs;
using VirgoUI.Client.Models.Recipe;
using Xunit;

namespace VirgoUI.Tests
{
    [Collection("RT")]
    public class RecipeTests
    {
        /// <summary>
        /// Takes the fixture only so the server is running; it isn't stored.
        /// </summary>
        public RecipeTests(RtFixture rt)
        {
        }

        [Fact]
        public void RecipesAndFoldersAreKeptByTheRt()
        {
            IUiRecipeManager recipes = new UiRecipeManager();

            // Recipe names are relative paths under the chamber, with backslash as the separator.
            Assert.True(recipes.CreateFolder("PMB", "Etch"));
            Assert.True(recipes.SaveRecipe("PMB", @"Etch\Oxide", "<TableRecipeData />"));
            Assert.Equal(new[] { @"Etch\Oxide" }, recipes.GetRecipes("PMB", false));
            Assert.Equal("<TableRecipeData />", recipes.LoadRecipe("PMB", @"Etch\Oxide"));
            // The XML listing has one File element per recipe, named by its relative path.
            Assert.Contains(@"<File Name=""Etch\Oxide"" />", recipes.GetXmlRecipeList("PMB", false));

            Assert.True(recipes.RenameRecipe("PMB", @"Etch\Oxide", @"Etch\Nitride"));
            // Renaming a folder carries its recipes along, so Etch\Nitride becomes Strip\Nitride.
            Assert.True(recipes.RenameFolder("PMB", "Etch", "Strip"));
            Assert.Equal(new[] { @"Strip\Nitride" }, recipes.GetRecipes("PMB", false));
            Assert.True(recipes.DeleteRecipe("PMB", @"Strip\Nitride"));
            // A second delete of the same recipe returns false rather than throwing.
            Assert.False(recipes.DeleteRecipe("PMB", @"Strip\Nitride"));
            Assert.True(recipes.DeleteFolder("PMB", "Strip"));
            Assert.Empty(recipes.GetRecipes("PMB", false));

            // Names with invalid characters, or names that climb out of the chamber folder through
            // "..", are refused with false.
            Assert.False(recipes.SaveRecipe("PMB", "bad:name?", "<TableRecipeData />"));
            Assert.False(recipes.CreateFolder("PMB", @"..\outside"));
        }

        [Fact]
        public void MoveTakesARecipeIntoAFolderOfItsChamber()
        {
            IUiRecipeManager recipes = new UiRecipeManager();
            recipes.SaveRecipe("PMA", "Clean", "<TableRecipeData />");

            // The third argument is the target folder: "Clean" ends up as Daily\Clean, and Daily
            // exists afterwards, since deleting it succeeds.
            Assert.True(recipes.MoveRecipeFile("PMA", "Clean", "Daily"));
            Assert.Equal(new[] { @"Daily\Clean" }, recipes.GetRecipes("PMA", false));
            Assert.True(recipes.DeleteFolder("PMA", "Daily"));
        }

        [Fact]
        public void SequenceNamesBecomeATree()
        {
            // A single root comes back. A\b and A\C\d both land under "A", so A's children are A\b
            // and the folder A\C, and d sits under A\C; "e" stays a file at the top.
            var root = RecipeSequenceTreeBuilder.GetFiles(new[] { @"A\b", @"A\C\d", "e" }.ToList()).Single();

            var a = root.Files[0];
            Assert.Equal(new[] { "A", "e" }, root.Files.Select(f => f.Name));
            Assert.False(a.IsFile);
            Assert.Equal(new[] { @"A\b", @"A\C" }, a.Files.Select(f => f.FullPath));
            Assert.Equal(@"A\C\d", a.Files[1].Files.Single().FullPath);
            Assert.True(root.Files[1].IsFile);
            // Each child node keeps a reference back to its parent.
            Assert.Same(a, a.Files[0].Parent);
        }
    }
}
