/*
 * Pairs a world ID with a stage ID through a static factory so a finished stage can be recorded in
 * the session.
 */
namespace BallDrop
{
    public struct CompletedStage
    {
        public string WorldID;
        public string StageID;

        public static CompletedStage getCompletedStage(string worldId, string stageId)
        {
            CompletedStage completedStage = new CompletedStage();
            completedStage.WorldID = worldId;
            completedStage.StageID = stageId;
            return completedStage;
        }
    }
}
