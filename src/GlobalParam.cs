/// <summary>
/// State of the running game: answers counted, current level (from 1) and start time.
/// </summary>
public class GlobalParam
{
    public static int ques_correct;
    public static int ques_error;
    public static int current_guanka;
    public static int begin_time;

    public static void AddQuesCorrect()
    {
        ques_correct++;
    }

    public static void AddQuesError()
    {
        ques_error++;
    }
}
