namespace CalvaNor.Helpers
{
    /// <summary>A card's grid: the square image in the first column, its text in the second.</summary>
    public class SquaredGrid : Grid
    {
        public SquaredGrid()
        {
            ColumnSpacing = 10;
            ColumnDefinitions.Add(new ColumnDefinition(110));
            ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        }
    }
}
