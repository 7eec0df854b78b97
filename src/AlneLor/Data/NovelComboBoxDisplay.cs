/*
 * Holds a display name and an ID string as one pair.
 */
namespace AlneLor.Data
{
    public class NovelComboBoxDisplay
    {
        public string Name { get; set; }

        public string ID { get; set; }
    }
}
