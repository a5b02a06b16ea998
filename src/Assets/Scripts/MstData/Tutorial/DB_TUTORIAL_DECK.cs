/// <summary>
/// Two constant sets whose values collide: slots ORDER1–ORDER5 at 0–4 plus FRIEND at 5, and teams
/// TEAM_A–TEAM_E at 0–4.
/// </summary>
public class DB_TUTORIAL_DECK {
    public const int ORDER1 = (0x00);
    public const int ORDER2 = (0x01);
    public const int ORDER3 = (0x02);
    public const int ORDER4 = (0x03);
    public const int ORDER5 = (0x04);
    public const int FRIEND = (0x05);

    public const int TEAM_A = (0);
    public const int TEAM_B = (1);
    public const int TEAM_C = (2);
    public const int TEAM_D = (3);
    public const int TEAM_E = (4);
}
