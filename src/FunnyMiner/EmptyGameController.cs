/*
 * Controls a scene with no gameplay: Init only starts the soundtrack, while spawning, the diamond
 * counter, finishing and cleanup do nothing.
 */
namespace FunnyMiner
{
    public class EmptyGameController : GameController
    {
        #region Abstract methods implementation

        /// <summary>
        /// Skips the base Init, so no pause loop, camera or buff handling is started.
        /// </summary>
        public override void Init(PadViewController padViewController, EpisodeConfig config)
        {
            _playSoundtrack.Init();
        }

        internal override void Cleanup()
        {
            // Не нужно здесь ничего чистить
        }

        protected override void GameFinish()
        {
            
        }

        protected override void InstantiateCharacter()
        {
            
        }

        protected override void InstantiateDiamondsCounter()
        {
            
        }

        #endregion
    }
}
