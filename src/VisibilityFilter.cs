namespace RoguelikeCharacterSearchBar
{
    public enum VisibilityAction
    {
        None,
        Hide,
        Show,
    }

    public static class VisibilityFilter
    {
        // E um FILTRO sobre a visibilidade que o jogo decidiu, nao uma visibilidade propria. Quem
        // esconde o grupo continua sendo o jogo; voltar a combinar apenas devolve o que ficou
        // escondido pelo proprio filtro.
        public static VisibilityAction Decide(bool activeNow, bool matches, bool hiddenByUs)
        {
            // A non-match hides only what is active now.
            if (!matches)
            {
                return activeNow ? VisibilityAction.Hide : VisibilityAction.None;
            }
            // A match shows again only what the filter itself hid.
            return hiddenByUs ? VisibilityAction.Show : VisibilityAction.None;
        }
    }
}
