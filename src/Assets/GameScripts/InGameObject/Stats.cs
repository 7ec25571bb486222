// A tank's displayed stats, numbered as Item.calculate_item_stat marks them changed (AOE, blast radius, is not marked).
public enum Stats
{
    HP = 0,
    DMG = 1,
    RKE = 2,
    AOE = 3,
    RANGE = 4,
    ARM = 5,
    EVE = 6,
    MOVE = 7,
    TURN = 8,
    ACC = 9,
    CRC = 10,
    CRH = 11,
    PEN = 12,
    NUM_STATS = 13
}
