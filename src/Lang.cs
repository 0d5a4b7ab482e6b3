/// <summary>
/// Holds the chosen language, English by default, and the Russian texts as constants. Callers such
/// as VersionControl branch on Selected and write the English text inline otherwise.
/// </summary>
public enum Language
{
    EN,
    RU,
}

/// <summary>
/// The selected language and the Russian texts; the English ones stay beside each use.
/// </summary>
public static class Lang
{
    /// <summary>
    /// A static field set to EN whenever the class is initialised; nothing here stores the choice.
    /// </summary>
    public static Language Selected = Language.EN;

    /// <summary>
    /// Values ending in a colon and a space, like this one, are prefixes meant to have a value
    /// appended directly after them.
    /// </summary>
    public const string AccuracyRU = "Точность: ";
    public const string BackRU = "НАЗАД";
    public const string BadInternetCoccnectionRU = "Плохое интернет соединение. Попробуйте еще раз";
    public const string BarrelRU = "Ствол";
    public const string BodyArmorRU = "Бронежилет";
    public const string BotsCountRU = "Боты: ";
    public const string CantBuyRU = "Нельзя купить";
    public const string CasesRU = "ВЫБЕРИ КЕЙС:";
    public const string ChooseServerRU = "Выбери сервер";
    public const string ClosedRoomRU = "Закрытая комната. Введите пароль";
    public const string CreateRU = "СОЗДАТЬ";
    /// <summary>
    /// These two start with a space because they follow a number, e.g. 100 + CreditsRU gives the
    /// count, a space, then the word.
    /// </summary>
    public const string CreditsRU = " Кредитов";
    public const string CrystalsRU = " Кристаллов";
    public const string DeathsRU = "Смерти: ";
    /// <summary>
    /// Some labels, such as this one, MaxLifeRU and WeigthRU, end in a colon without a trailing
    /// space, so any spacing before an appended value has to come from the caller.
    /// </summary>
    public const string DefenceRU = "Защита:";
    public const string DisconnectRU = "Отключиться";
    public const string DontLikeGameRU = "Не нравится";
    public const string EnterRU = "ВОЙТИ";
    public const string EquipBTNRU = "Надеть";
    public const string EquipedBTNRU = "Надето";
    /// <summary>
    /// Starts with a space and lists the forbidden characters verbatim; the doubled backslash is
    /// one backslash in the resulting string.
    /// </summary>
    public const string ErrorLoginPasswordRU = " Логин или пароль не могут содержать ПРОБЕЛ или спецсимволы:/ \\ & $ # ~ ` ";
    public const string ErrorSniperModeRU = "Выберите СНАЙПЕРСКУЮ винтовку для этого режима";
    public const string ExitAccontRU = "Выйти из аккаунта";
    public const string FeetArmorRU = "Ботинки";
    public const string FireRateRU = "Скорость: ";
    /// <summary>
    /// Ends with spaces and a plus sign, so anything appended follows the plus sign directly.
    /// </summary>
    public const string FraggedRU = "Убит   +";
    public const string GearRU = "Снаряжение";
    public const string HeadArmorRU = "Шлем";
    public const string HeadshootsRU = "В голову: ";
    public const string HeadshotRU = "В голову";
    public const string IncreaseAmmoRU = "Купить патроны";
    public const string KickRU = "Выгнать";
    public const string KillsRU = "Убийства: ";
    public const string LeaveFeedbackRU = "Оставьте отзыв";
    public const string LikeGameRU = "Нравится игра?";
    public const string MagazineRU = "Обойма: ";
    public const string MaxDamageRU = "Макс. урон:";
    public const string MaxLifeRU = "Жизнь:";
    public const string MaxRU = "МАКС";
    public const string MinDamageRU = "Мин. урон:";
    public const string MinigamesRU = "МИНИИГРЫ";
    public const string ModeRU = "Режим игры: ";
    public const string MouseSensRU = "Чувств. мыши";
    public const string MusicRU = "Звук:";
    public const string NeuroStimulantsRU = "Нейростимуляторы";
    /// <summary>
    /// NoRU and NoneRU hold the same text but are separate constants, so either can be changed
    /// without affecting the other.
    /// </summary>
    public const string NoRU = "Нет";
    public const string NoneRU = "Нет";
    public const string OpticRU = "Прицел";
    public const string OptionsRU = "НАСТРОЙКИ";
    public const string OrRU = "ИЛИ";
    public const string PasswRU = "Пароль:";
    public const string PauseRU = "Пауза";
    public const string PlStatsRU = "СТАТИСТИКА";
    public const string PlayMinigamesRU = "Играть в миниигры";
    public const string PlayersCountRU = "Игроки: ";
    public const string PowerRU = "Сила";
    public const string PressRefreshRU = "Список устарел. Нажмите Обновить";
    public const string PrimaryWepRU = "ОСНОВНОЕ";
    public const string ProfileRU = "Профиль:";
    public const string PromotedRU = "Повышение!";
    public const string QualityRU = "Качество графики:";
    public const string QuickPlayRU = "ИГРАТЬ";
    public const string QuitRU = "ВЫХОД";
    public const string RangeRU = "Дальность: ";
    public const string RefreshRU = "ОБНОВИТЬ";
    public const string ResetStatsRU = "Сбросить статистику";
    public const string ResumeRU = "Продолжить";
    public const string RoundsWonRU = "Раунды: ";
    public const string SecondaryWepRU = "ДОПОЛНИТЕЛЬНОЕ";
    public const string SelectModeRU = "Выбери режим";
    public const string SelectRU = "Выбрать";
    public const string ServersRU = "СЕРВЕРЫ";
    public const string ShopRU = "МАГАЗИН";
    public const string SkinRU = "Скин";
    public const string SniperTextRU = "Снайпер";
    public const string SoldierEnterRU = "Солдат, введи свое имя";
    public const string SpawnRU = "Создать";
    public const string StatisticRU = "Статистика:";
    public const string SuicideRU = "Самоубийство";
    public const string UsernameRU = "Имя:";
    public const string VolumeRU = "Громкость:";
    public const string WeigthRU = "Вес:";
    public const string WrongPasswRU = "Неверный пароль";
    public const string YesRU = "Да";
    /// <summary>
    /// As const fields, these values are copied into the code that uses them at compile time, so an
    /// edit reaches callers only when they are recompiled.
    /// </summary>
    public const string ZombieCountRU = "Зомби: ";
}
