using Shared.Wpf.Attributes;

namespace Shared.Wpf.Enums;

/// <summary>
/// Enumerates frequently used FontAwesome icons.
/// </summary>
public enum FontAwesomeIcon
{
    /// <summary>
    /// Arrow Down from Bracket: Copy content out of a box.
    /// </summary>
    [Icon("\uE667")]
    ArrowDownFromBracket,

    /// <summary>
    /// Arrows Rotate/Refresh: Refreshes functionality.
    /// </summary>
    [Icon("\uF021")]
    ArrowsRotate,

    /// <summary>
    /// Arrows Up from Bracket: Copy content into a box.
    /// </summary>
    [Icon("\uE66A")]
    ArrowUpToBracket,

    /// <summary>
    /// Arrow Turn Down Left: Applies when an action is performed that triggers changes 
    /// in more than one data slot (such as a program information table).
    /// </summary>
    [Icon("\uE2E1")]
    ArrowTurnDownLeft,

    /// <summary>
    /// Fast Backward Solid: Jumps playback to the previous segment.
    /// </summary>
    [Icon("\uF04A")]
    Backward,

    /// <summary>
    /// Fast Backward Solid: Jumps playback to the previous segment.
    /// </summary>
    [Icon("\uF049")]
    BackwardFast,

    /// <summary>
    /// Fast Backward Solid: Goes back one record from a list.
    /// </summary>
    [Icon("\uF048")]
    BackwardStep,

    /// <summary>
    /// Box Solid: Box not ticked.
    /// </summary>
    [Icon("\uF466")]
    Box,

    /// <summary>
    /// Box Check Solid: Box ticked.
    /// </summary>
    [Icon("\uF467")]
    BoxCheck,

    /// <summary>
    /// Caret Down Down-Facing Arrow: Access the options of a drop-down menu.
    /// </summary>
    [Icon("\uF0D7")]
    CaretDown,

    /// <summary>
    /// Caret Left Left-Facing Arrow: Access options in a context menu (right-click menu).
    /// </summary>
    [Icon("\uF0D9")]
    CaretLeft,

    /// <summary>
    /// Caret Right Right-Facing Arrow: Access options in a context menu (right-click menu).
    /// </summary>
    [Icon("\uF0DA")]
    CaretRight,

    /// <summary>
    /// Caret Up Up-Facing Arrow.
    /// </summary>
    [Icon("\uF0D8")]
    CaretUp,

    /// <summary>
    /// Chart Column Solid: Activates the chart function to allow you to view charts for each type of document.
    /// </summary>
    [Icon("\uE0E3")]
    ChartColumn,

    /// <summary>
    /// Check Solid: Indicates failures, accepts confirmation, or confirms use.
    /// </summary>
    [Icon("\uF00C")]
    Check,

    /// <summary>
    /// Chevrons Down/Search Arrow Points Down: Expands an item's information.
    /// </summary>
    [Icon("\uF078")]
    ChevronDown,
    
    /// <summary>
    /// Chevrons Left/Emphasized Left Facing Arrow: Shows or hides items.
    /// </summary>
    [Icon("\uF323")]
    ChevronsLeft,

    /// <summary>
    /// Chevron Left/Search Arrow Points Left: Shows or hides items.
    /// </summary>
    [Icon("\uF053")]
    ChevronLeft,

    /// <summary>
    /// Chevron Right/Search Arrow Points Right: Shows or hides items.
    /// </summary>
    [Icon("\uF054")]
    ChevronRight,
    
    /// <summary>
    /// Chevrons Right/Emphasized Right Facing Arrow: Shows or hides items.
    /// </summary>
    [Icon("\uF324")]
    ChevronsRight,

    /// <summary>
    /// Chevron Up Solid/Search Arrow Points Up: Collapses an item's information.
    /// </summary>
    [Icon("\uF077")]
    ChevronUp,

    /// <summary>
    /// Circled Check Solid: Used to display backup is ongoing or completed normally.
    /// </summary>
    [Icon("\uF058")]
    CircleCheck,

    /// <summary>
    /// Circled Exclamation Solid: Used to display backup has an error.
    /// </summary>
    [Icon("\uF06A")]
    CircleExclamation,

    /// <summary>
    /// Circled Question Solid: Actions can be undone.
    /// </summary>
    [Icon("\uF059")]
    CircleQuestion,

    /// <summary>
    /// Circle Pause Solid: Pausing.
    /// </summary>
    [Icon("\uF28B")]
    CirclePause,

    /// <summary>
    /// Circle Play Solid: Playing.
    /// </summary>
    [Icon("\uF144")]
    CirclePlay,

    /// <summary>
    /// Circle Stop Solid: Stop.
    /// </summary>
    [Icon("\uF28D")]
    CircleStop,

    /// <summary>
    /// Circled XMark Solid: Used to display clear search results.
    /// </summary>
    [Icon("\uF057")]
    CircleXmark,

    /// <summary>
    /// Clipboard Check Solid: Item selection confirmed.
    /// </summary>
    [Icon("\uF46C")]
    ClipBoardCheck,

    /// <summary>
    /// Copy Solid: Copy.
    /// </summary>
    [Icon("\uF0C5")]
    Copy,

    /// <summary>
    /// Conveyor Belt Arm Solid: Indicates boxes on standby to be picked or boxes that have been picked.
    /// </summary>
    [Icon("\uE5F8")]
    ConveyorBeltArm,

    /// <summary>
    /// Delete Left Solid: Delete one character in an editing field.
    /// </summary>
    [Icon("\uF55A")]
    DeleteLeft,

    /// <summary>
    /// Display Chart Up Solid: Used to display performance information.
    /// </summary>
    [Icon("\uE5E3")]
    DisplayChartUp,

    /// <summary>
    /// Down Solid: Decrement value in set units with keyboard input.
    /// </summary>
    [Icon("\uF354")]
    Down,

    /// <summary>
    /// Eye Solid: Shows password that is being entered.
    /// </summary>
    [Icon("\uF06E")]
    Eye,

    /// <summary>
    /// Exclamation Mark Solid: Used to display warning messages.
    /// </summary>
    [Icon("!")]
    Exclamation,

    /// <summary>
    /// Paper Solid: Warranty file selection.
    /// </summary>
    [Icon("\uF15B")]
    File,

    /// <summary>
    /// Circled Document with Information Symbol Solid: Used to display operation logs.
    /// </summary>
    [Icon("\uE493")]
    FileCircleInfo,

    /// <summary>
    /// Edit Document Solid: Used when editing is prohibited.
    /// </summary>
    [Icon("\uF31C")]
    FileEdit,

    /// <summary>
    /// Excel Logo Solid: Used to display evaluation file (compressed file) to download.
    /// </summary>
    [Icon("\uF65B")]
    FileSpreadSheet,

    /// <summary>
    /// Opened Folder Solid: Used to browse for folders.
    /// </summary>
    [Icon("\uF07C")]
    FolderOpen,

    /// <summary>
    /// Fast Forward Solid: Jumps playback to the next segment.
    /// </summary>
    [Icon("\uF04E")]
    Forward,

    /// <summary>
    /// Fast Forward Solid: Jumps playback to the next segment.
    /// </summary>
    [Icon("\uF050")]
    ForwardFast,

    /// <summary>
    /// Fast Forward Solid: Goes forward one record from a list.
    /// </summary>
    [Icon("\uF051")]
    ForwardStep,

    /// <summary>
    /// Font Case Solid: Used to display collation file editing execution control.
    /// </summary>
    [Icon("\uF866")]
    FontCase,

    /// <summary>
    /// Gear Solid: Operational settings.
    /// </summary>
    [Icon("\uF013")]
    Gear,

    /// <summary>
    /// Gears Solid: Printing settings.
    /// </summary>
    [Icon("\uF085")]
    Gears,

    /// <summary>
    /// Complex gear with code symbol Solid: Used to display as a function related to program check (abnormal value check) control.
    /// </summary>
    [Icon("\uE5EB")]
    GearComplexCode,

    /// <summary>
    /// Complex gear Solid: Used to display as a function related to factories or aggregation control.
    /// </summary>
    [Icon("\uE5E9")]
    GearComplex,

    /// <summary>
    /// Gear/Cog with a code Solid: Used to display as a setting related to a printer.
    /// </summary>
    [Icon("\uE5E8")]
    GearCode,

    /// <summary>
    /// "i" in Circle Solid ("i" for information): Sets the scope of the command.
    /// </summary>
    [Icon("\uF129")]
    Info,

    /// <summary>
    /// List Solid: Displayed during file input.
    /// </summary>
    [Icon("\uF03A")]
    List,

    /// <summary>
    /// List Solid: Opens a selection list.
    /// </summary>
    [Icon("\uF0CA")]
    ListUl,

    /// <summary>
    /// Closed Padlock Solid: Closes the specified connected product.
    /// </summary>
    [Icon("\uF023")]
    Lock,

    /// <summary>
    /// Padlock Solid: When connected, indicates that the authentication code is correct.
    /// </summary>
    [Icon("\uF30D")]
    LockKeyhole,

    /// <summary>
    /// Magnifying Glass Solid: Used to search for a Files OR track search.
    /// </summary>
    [Icon("\uF002")]
    MagnifyingGlass,

    /// <summary>
    /// Microchip Solid: Used to display a task that is operating.
    /// </summary>
    [Icon("\uF2DB")]
    Microchip,

    /// <summary>
    /// Memo with Information Symbol Solid ("i" for information): Used to display operation logs.
    /// </summary>
    [Icon("\uE49A")]
    MemoCircleInfo,

    /// <summary>
    /// Pause Sign Solid: Pauses the Voice.
    /// </summary>
    [Icon("\uF04C")]
    Pause,

    /// <summary>
    /// Pallet with Boxes Solid: Used to display a pallet (storage shelf).
    /// </summary>
    [Icon("\uF483")]
    PalletBoxes,

    /// <summary>
    /// Paperclip Solid: Used to enter user information.
    /// </summary>
    [Icon("\uF0C6")]
    Paperclip,

    /// <summary>
    /// Modified Document Solid: Composition (paper document, CSV).
    /// </summary>
    [Icon("\uF044")]
    PenToSquare,

    /// <summary>
    /// Play Sign Solid: Plays the voice.
    /// </summary>
    [Icon("\uF04B")]
    Play,

    /// <summary>
    /// Play/Pause Solid: Used to display playback status and playback control.
    /// </summary>
    [Icon("\uE22F")]
    PlayPause,

    /// <summary>
    /// Plus Solid: Additional information display.
    /// </summary>
    [Icon("+")]
    Plus,

    /// <summary>
    /// Printer Solid: Execute a batch print and move to the printer's Print execution screen.
    /// </summary>
    [Icon("\uF02F")]
    Print,

    /// <summary>
    /// ("i" in Square Solid: Version. Used when a message from the software 
    /// needs to be displayed recognized: Used to display information (display of cautions, display of system directions, etc.).
    /// </summary>
    [Icon("\uF30F")]
    SquareInfo,

    /// <summary>
    /// Stop Sign Solid: Stops the voice.
    /// </summary>
    [Icon("\uF04D")]
    Stop,

    /// <summary>
    /// Trash Can Emphasized: Used to display deleted record (manual).
    /// </summary>
    [Icon("\uE2B4")]
    TrashXmark,

    /// <summary>
    /// Warning Sign Exclamation Mark Solid: Warns of unprocessed contents.
    /// </summary>
    [Icon("\uF071")]
    TriangleExclamation,

    /// <summary>
    /// Open Padlock Solid: Opens the specified connected product.
    /// </summary>
    [Icon("\uF09C")]
    Unlock,

    /// <summary>
    /// Padlock (Emphasized) Solid: Used to display that a product has not been recognized.
    /// </summary>
    [Icon("\uF13E")]
    UnlockKeyhole,

    /// <summary>
    /// Up Solid: Increment value in set units with keyboard input.
    /// </summary>
    [Icon("\uF357")]
    Up,

    /// <summary>
    /// User Solid With User Voice: Used to display options related to users.
    /// </summary>
    [Icon("\uE04B")]
    UserRobot,

    /// <summary>
    /// Xmark/Times Solid: Initializes values displayed in an input field to default.
    /// </summary>
    [Icon("\uF00D")]
    Xmark,

    /// <summary>
    /// X-Mark Emphasized: Used to display alarm cancel processing.
    /// </summary>
    [Icon("\uE59B")]
    XmarkLarge
}
