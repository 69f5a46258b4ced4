namespace PriviZo.PDI.rfc2426
{
    using System;

    // The PascalCase members are what the Android converter tests, the lower-case ones what the
    // iOS converter compares; where both name the same type, one is an alias of the other.

    /// <summary>
    /// The type of a TEL. Each value names one type, or a place with a kind (HomeFax, WorkMobile).
    /// </summary>
    public enum PhoneNumberType_enum
    {
        None,
        Assistant,
        BBS,
        Callback,
        Car,
        Cell,
        Company,
        Custom,
        HomeFax,
        WorkFax,
        OtherFax,
        HomeVoice,
        WorkVoice,
        WorkMobile,
        WorkPager,
        ISDN,
        MMS,
        Preferred,
        Modem,
        Message,
        Pager,
        Paging,
        Personal,
        Radio,
        Telex,
        TTY,
        TextNumer,
        Voice,
        iPhone,
        Main = Preferred,
        Home = HomeVoice,
        Work = WorkVoice,
        Mobile = Cell,
        Other = Voice,
    }

    /// <summary>
    /// The type of an EMAIL: its place (work, home, other, custom) where the card names one, else
    /// the kinds it names (internet, preferred).
    /// </summary>
    [Flags]
    public enum EmailAddressType_enum
    {
        None = 0,
        Internet = 1,
        PreferredInternet = 2,
        Work = 4,
        Custom = 8,
        home = 16,
        other = 32,
        work = Work,
    }

    /// <summary>
    /// The place of an ADR.
    /// </summary>
    [Flags]
    public enum DeliveryAddressType_enum
    {
        None = 0,
        Home = 1,
        Work = 2,
        Custom = 4,
        dom = 8,
        other = 16,
        home = Home,
        work = Work,
    }

    public enum UrlType_enum
    {
        None,
        home,
        homepage,
        work,
        other,
    }

    public enum IMType_enum
    {
        None,
        home,
        work,
        other,
        pager,
    }

    public enum DateType_enum
    {
        None,
        Anniversary,
        birthday,
        anniversary = Anniversary,
    }

    public enum RelatedKind
    {
        None,
        Assistant,
        Brother,
        Child,
        Father,
        Friend,
        Manager,
        Mother,
        Parent,
        Partner,
        Sister,
        Spouse,
        Other,
        Custom,
    }
}
