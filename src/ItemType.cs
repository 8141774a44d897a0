/// <summary>
/// Identifies the hidden-object kinds. None takes 0, so each item's value is one more than its
/// position in the list, as the trailing comments show, and the last one, Voiture, is 59.
/// </summary>
public enum ItemType { 
    /// <summary>
    /// None keeps 0 as the default of an unset field, so a zero-initialized ItemType means no item.
    /// </summary>
    None = 0,
    /// <summary>
    /// Values follow declaration order, so inserting or reordering a name shifts every later value
    /// and breaks any stored number.
    /// </summary>
    Araignee,           //0  ->  1
    Bonbons,            //1  ->  2
    Bougie,             //2  ->  3
    Bouilloire,         //3  ->  4
    Bouteille,          //4  ->  5
    Bus,                //5  ->  6
    Buste,              //6  ->  7
    Cafetiere,          //7  ->  8
    Cage,               //8  ->  9
    Camera,             //9  ->  10
    ChapeauMelon,       //10 ->  11
    Chausson,           //11 ->  12
    Chaussure,          //12 ->  13
    Cheval,             //13 ->  14
    Clef,               //14 ->  15
    /// <summary>
    /// For example, Coffre sits at index 15 and therefore has the value 16.
    /// </summary>
    Coffre,             //15 ->  16
    Coussin,            //16 ->  17
    Couteau,            //17 ->  18
    Cuillere,           //18 ->  19
    Dentier,            //19 ->  20
    Disque,             //20 ->  21
    Eprouvette,         //21 ->  22
    Explosif,           //22 ->  23
    Fauteuil,           //23 ->  24
    Fourchette,         //24 ->  25
    Flute,              //25 ->  26
    GantsDeBoxe,        //26 ->  27
    Horloge,            //27 ->  28
    HautDeForme,        //28 ->  29
    Joypad,             //29 ->  30
    K7,                 //30 ->  31
    LampeElectrique,    //31 ->  32
    LampePetrole,       //32 ->  33
    Livre,              //33 ->  34
    LongueVue,          //34 ->  35
    MachineAEcrire,     //35 ->  36
    Maillet,            //36 ->  37
    Marteau,            //37 ->  38
    MasqueAborigene,    //38 ->  39
    Megaphone,          //39 ->  40
    PieceEchecs,        //40 ->  41
    Radio,              //41 ->  42
    Saxophone,          //42 ->  43
    Skateboard,         //43 ->  44
    Sombrero,           //44 ->  45
    Souris,             //45 ->  46
    Tableau,            //46 ->  47
    TasseACafe,         //47 ->  48
    Telescope,          //48 ->  49
    Theiere,            //49 ->  50
    Tonneau,            //50 ->  51
    TourneDisque,       //51 ->  52
    Tournevis,          //52 ->  53
    Trompette,          //53 ->  54
    TropheeChasse,      //54 ->  55
    Television,         //55 ->  56
    Valise,             //56 ->  57
    Verre,              //57 ->  58
    /// <summary>
    /// Voiture is the highest value, so there are 59 real item kinds.
    /// </summary>
    Voiture             //58 ->  59
};
