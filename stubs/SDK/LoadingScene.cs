// Stand-in for the publisher SDK's loading scene (LoadingScene): nothing is ever loading here.
public static class LoadingScene
{
    public static bool IsLoading;
}
