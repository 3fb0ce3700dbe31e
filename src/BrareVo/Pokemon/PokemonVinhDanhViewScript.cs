namespace BrareVo.Pokemon
{
    /// <summary>
    /// The Pokemon slot's honour board.
    /// </summary>
    public class PokemonVinhDanhViewScript : PopupVinhDanhViewScript
    {
        protected override string GameId
        {
            get { return "SLOT5"; }
        }
    }
}
