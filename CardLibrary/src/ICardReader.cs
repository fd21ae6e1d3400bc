namespace CardLibrary
{
    /// <summary>
    /// A reader that opens, finds the card on it, and closes. ReadInfo(string) names the reader to
    /// look on, for readers that have several.
    /// </summary>
    public interface ICardReader
    {
        bool Open();

        void Close();

        CardInfo ReadInfo();

        CardInfo ReadInfo(string reader);
    }
}
