namespace belnonor.componentImpl.PICMICROS.My.Resources {
    using System;
    
    internal sealed partial class Resources {
        internal static string str4110 {
            get {
                System.String value = ResourceManager.GetString("str4110", resourceCulture);
                return value;
            }
        }
        internal static string str4111 {
            get {
                System.String value = ResourceManager.GetString("str4111", resourceCulture);
                return value;
            }
        }
        internal static string str4112 {
            get {
                System.String value = ResourceManager.GetString("str4112", resourceCulture);
                return value;
            }
        }
        internal static string str4113 {
            get {
                System.String value = ResourceManager.GetString("str4113", resourceCulture);
                return value;
            }
        }
        internal static string str4114 {
            get {
                System.String value = ResourceManager.GetString("str4114", resourceCulture);
                return value;
            }
        }
        internal static string str4115 {
            get {
                System.String value = ResourceManager.GetString("str4115", resourceCulture);
                return value;
            }
        }
        internal static string str4116 {
            get {
                System.String value = ResourceManager.GetString("str4116", resourceCulture);
                return value;
            }
        }
        internal static string str4117 {
            get {
                System.String value = ResourceManager.GetString("str4117", resourceCulture);
                return value;
            }
        }
        internal static string str4118 {
            get {
                System.String value = ResourceManager.GetString("str4118", resourceCulture);
                return value;
            }
        }
        internal static string str4119 {
            get {
                System.String value = ResourceManager.GetString("str4119", resourceCulture);
                return value;
            }
        }
        internal static string str412 {
            get {
                System.String value = ResourceManager.GetString("str412", resourceCulture);
                return value;
            }
        }
        internal static string str4120 {
            get {
                System.String value = ResourceManager.GetString("str4120", resourceCulture);
                return value;
            }
        }
        internal static string str4121 {
            get {
                System.String value = ResourceManager.GetString("str4121", resourceCulture);
                return value;
            }
        }
        internal static string str4122 {
            get {
                System.String value = ResourceManager.GetString("str4122", resourceCulture);
                return value;
            }
        }
        internal static string str4123 {
            get {
                System.String value = ResourceManager.GetString("str4123", resourceCulture);
                return value;
            }
        }
        internal static string str4124 {
            get {
                System.String value = ResourceManager.GetString("str4124", resourceCulture);
                return value;
            }
        }
        internal static string str4125 {
            get {
                System.String value = ResourceManager.GetString("str4125", resourceCulture);
                return value;
            }
        }
        internal static string str4126 {
            get {
                System.String value = ResourceManager.GetString("str4126", resourceCulture);
                return value;
            }
        }
        internal static string str4127 {
            get {
                System.String value = ResourceManager.GetString("str4127", resourceCulture);
                return value;
            }
        }
        internal static string str4128 {
            get {
                System.String value = ResourceManager.GetString("str4128", resourceCulture);
                return value;
            }
        }
        internal static string str4129 {
            get {
                System.String value = ResourceManager.GetString("str4129", resourceCulture);
                return value;
            }
        }
        internal static string str413 {
            get {
                System.String value = ResourceManager.GetString("str413", resourceCulture);
                return value;
            }
        }
        internal static string str4130 {
            get {
                System.String value = ResourceManager.GetString("str4130", resourceCulture);
                return value;
            }
        }
        internal static string str4131 {
            get {
                System.String value = ResourceManager.GetString("str4131", resourceCulture);
                return value;
            }
        }
        internal static string str4132 {
            get {
                System.String value = ResourceManager.GetString("str4132", resourceCulture);
                return value;
            }
        }
        internal static string str4133 {
            get {
                System.String value = ResourceManager.GetString("str4133", resourceCulture);
                return value;
            }
        }
        internal static string str414 {
            get {
                System.String value = ResourceManager.GetString("str414", resourceCulture);
                return value;
            }
        }
        internal static string str415 {
            get {
                System.String value = ResourceManager.GetString("str415", resourceCulture);
                return value;
            }
        }
        internal static string str416 {
            get {
                System.String value = ResourceManager.GetString("str416", resourceCulture);
                return value;
            }
        }
        internal static string str417 {
            get {
                System.String value = ResourceManager.GetString("str417", resourceCulture);
                return value;
            }
        }
        internal static string str418 {
            get {
                System.String value = ResourceManager.GetString("str418", resourceCulture);
                return value;
            }
        }
        internal static string str419 {
            get {
                System.String value = ResourceManager.GetString("str419", resourceCulture);
                return value;
            }
        }
        internal static string str42 {
            get {
                System.String value = ResourceManager.GetString("str42", resourceCulture);
                return value;
            }
        }
        internal static string str420 {
            get {
                System.String value = ResourceManager.GetString("str420", resourceCulture);
                return value;
            }
        }
        internal static string str421 {
            get {
                System.String value = ResourceManager.GetString("str421", resourceCulture);
                return value;
            }
        }
        internal static string str422 {
            get {
                System.String value = ResourceManager.GetString("str422", resourceCulture);
                return value;
            }
        }
        internal static string str423 {
            get {
                System.String value = ResourceManager.GetString("str423", resourceCulture);
                return value;
            }
        }
        internal static string str424 {
            get {
                System.String value = ResourceManager.GetString("str424", resourceCulture);
                return value;
            }
        }
        internal static string str425 {
            get {
                System.String value = ResourceManager.GetString("str425", resourceCulture);
                return value;
            }
        }
        internal static string str426 {
            get {
                System.String value = ResourceManager.GetString("str426", resourceCulture);
                return value;
            }
        }
        internal static string str427 {
            get {
                System.String value = ResourceManager.GetString("str427", resourceCulture);
                return value;
            }
        }
        internal static string str428 {
            get {
                System.String value = ResourceManager.GetString("str428", resourceCulture);
                return value;
            }
        }
        internal static string str429 {
            get {
                System.String value = ResourceManager.GetString("str429", resourceCulture);
                return value;
            }
        }
        internal static string str43 {
            get {
                System.String value = ResourceManager.GetString("str43", resourceCulture);
                return value;
            }
        }
        internal static string str430 {
            get {
                System.String value = ResourceManager.GetString("str430", resourceCulture);
                return value;
            }
        }
        internal static string str431 {
            get {
                System.String value = ResourceManager.GetString("str431", resourceCulture);
                return value;
            }
        }
        internal static string str432 {
            get {
                System.String value = ResourceManager.GetString("str432", resourceCulture);
                return value;
            }
        }
        internal static string str433 {
            get {
                System.String value = ResourceManager.GetString("str433", resourceCulture);
                return value;
            }
        }
        internal static string str434 {
            get {
                System.String value = ResourceManager.GetString("str434", resourceCulture);
                return value;
            }
        }
        internal static string str435 {
            get {
                System.String value = ResourceManager.GetString("str435", resourceCulture);
                return value;
            }
        }
        internal static string str436 {
            get {
                System.String value = ResourceManager.GetString("str436", resourceCulture);
                return value;
            }
        }
        internal static string str437 {
            get {
                System.String value = ResourceManager.GetString("str437", resourceCulture);
                return value;
            }
        }
        internal static string str438 {
            get {
                System.String value = ResourceManager.GetString("str438", resourceCulture);
                return value;
            }
        }
        internal static string str439 {
            get {
                System.String value = ResourceManager.GetString("str439", resourceCulture);
                return value;
            }
        }
        internal static string str44 {
            get {
                System.String value = ResourceManager.GetString("str44", resourceCulture);
                return value;
            }
        }
        internal static string str440 {
            get {
                System.String value = ResourceManager.GetString("str440", resourceCulture);
                return value;
            }
        }
        internal static string str441 {
            get {
                System.String value = ResourceManager.GetString("str441", resourceCulture);
                return value;
            }
        }
        internal static string str442 {
            get {
                System.String value = ResourceManager.GetString("str442", resourceCulture);
                return value;
            }
        }
        internal static string str443 {
            get {
                System.String value = ResourceManager.GetString("str443", resourceCulture);
                return value;
            }
        }
        internal static string str444 {
            get {
                System.String value = ResourceManager.GetString("str444", resourceCulture);
                return value;
            }
        }
        internal static string str445 {
            get {
                System.String value = ResourceManager.GetString("str445", resourceCulture);
                return value;
            }
        }
        internal static string str446 {
            get {
                System.String value = ResourceManager.GetString("str446", resourceCulture);
                return value;
            }
        }
        internal static string str447 {
            get {
                System.String value = ResourceManager.GetString("str447", resourceCulture);
                return value;
            }
        }
        internal static string str448 {
            get {
                System.String value = ResourceManager.GetString("str448", resourceCulture);
                return value;
            }
        }
        internal static string str449 {
            get {
                System.String value = ResourceManager.GetString("str449", resourceCulture);
                return value;
            }
        }
        internal static string str45 {
            get {
                System.String value = ResourceManager.GetString("str45", resourceCulture);
                return value;
            }
        }
        internal static string str450 {
            get {
                System.String value = ResourceManager.GetString("str450", resourceCulture);
                return value;
            }
        }
        internal static string str451 {
            get {
                System.String value = ResourceManager.GetString("str451", resourceCulture);
                return value;
            }
        }
        internal static string str452 {
            get {
                System.String value = ResourceManager.GetString("str452", resourceCulture);
                return value;
            }
        }
        internal static string str453 {
            get {
                System.String value = ResourceManager.GetString("str453", resourceCulture);
                return value;
            }
        }
        internal static string str454 {
            get {
                System.String value = ResourceManager.GetString("str454", resourceCulture);
                return value;
            }
        }
        internal static string str455 {
            get {
                System.String value = ResourceManager.GetString("str455", resourceCulture);
                return value;
            }
        }
        internal static string str456 {
            get {
                System.String value = ResourceManager.GetString("str456", resourceCulture);
                return value;
            }
        }
        internal static string str457 {
            get {
                System.String value = ResourceManager.GetString("str457", resourceCulture);
                return value;
            }
        }
        internal static string str458 {
            get {
                System.String value = ResourceManager.GetString("str458", resourceCulture);
                return value;
            }
        }
        internal static string str459 {
            get {
                System.String value = ResourceManager.GetString("str459", resourceCulture);
                return value;
            }
        }
        internal static string str46 {
            get {
                System.String value = ResourceManager.GetString("str46", resourceCulture);
                return value;
            }
        }
        internal static string str460 {
            get {
                System.String value = ResourceManager.GetString("str460", resourceCulture);
                return value;
            }
        }
        internal static string str461 {
            get {
                System.String value = ResourceManager.GetString("str461", resourceCulture);
                return value;
            }
        }
        internal static string str462 {
            get {
                System.String value = ResourceManager.GetString("str462", resourceCulture);
                return value;
            }
        }
        internal static string str463 {
            get {
                System.String value = ResourceManager.GetString("str463", resourceCulture);
                return value;
            }
        }
        internal static string str464 {
            get {
                System.String value = ResourceManager.GetString("str464", resourceCulture);
                return value;
            }
        }
        internal static string str465 {
            get {
                System.String value = ResourceManager.GetString("str465", resourceCulture);
                return value;
            }
        }
        internal static string str466 {
            get {
                System.String value = ResourceManager.GetString("str466", resourceCulture);
                return value;
            }
        }
        internal static string str467 {
            get {
                System.String value = ResourceManager.GetString("str467", resourceCulture);
                return value;
            }
        }
        internal static string str468 {
            get {
                System.String value = ResourceManager.GetString("str468", resourceCulture);
                return value;
            }
        }
        internal static string str469 {
            get {
                System.String value = ResourceManager.GetString("str469", resourceCulture);
                return value;
            }
        }
        internal static string str47 {
            get {
                System.String value = ResourceManager.GetString("str47", resourceCulture);
                return value;
            }
        }
        internal static string str470 {
            get {
                System.String value = ResourceManager.GetString("str470", resourceCulture);
                return value;
            }
        }
        internal static string str471 {
            get {
                System.String value = ResourceManager.GetString("str471", resourceCulture);
                return value;
            }
        }
        internal static string str472 {
            get {
                System.String value = ResourceManager.GetString("str472", resourceCulture);
                return value;
            }
        }
        internal static string str473 {
            get {
                System.String value = ResourceManager.GetString("str473", resourceCulture);
                return value;
            }
        }
        internal static string str474 {
            get {
                System.String value = ResourceManager.GetString("str474", resourceCulture);
                return value;
            }
        }
        internal static string str475 {
            get {
                System.String value = ResourceManager.GetString("str475", resourceCulture);
                return value;
            }
        }
        internal static string str476 {
            get {
                System.String value = ResourceManager.GetString("str476", resourceCulture);
                return value;
            }
        }
        internal static string str477 {
            get {
                System.String value = ResourceManager.GetString("str477", resourceCulture);
                return value;
            }
        }
        internal static string str478 {
            get {
                System.String value = ResourceManager.GetString("str478", resourceCulture);
                return value;
            }
        }
        internal static string str479 {
            get {
                System.String value = ResourceManager.GetString("str479", resourceCulture);
                return value;
            }
        }
        internal static string str48 {
            get {
                System.String value = ResourceManager.GetString("str48", resourceCulture);
                return value;
            }
        }
        internal static string str480 {
            get {
                System.String value = ResourceManager.GetString("str480", resourceCulture);
                return value;
            }
        }
        internal static string str481 {
            get {
                System.String value = ResourceManager.GetString("str481", resourceCulture);
                return value;
            }
        }
        internal static string str482 {
            get {
                System.String value = ResourceManager.GetString("str482", resourceCulture);
                return value;
            }
        }
        internal static string str483 {
            get {
                System.String value = ResourceManager.GetString("str483", resourceCulture);
                return value;
            }
        }
        internal static string str484 {
            get {
                System.String value = ResourceManager.GetString("str484", resourceCulture);
                return value;
            }
        }
        internal static string str485 {
            get {
                System.String value = ResourceManager.GetString("str485", resourceCulture);
                return value;
            }
        }
        internal static string str486 {
            get {
                System.String value = ResourceManager.GetString("str486", resourceCulture);
                return value;
            }
        }
        internal static string str487 {
            get {
                System.String value = ResourceManager.GetString("str487", resourceCulture);
                return value;
            }
        }
        internal static string str488 {
            get {
                System.String value = ResourceManager.GetString("str488", resourceCulture);
                return value;
            }
        }
        internal static string str489 {
            get {
                System.String value = ResourceManager.GetString("str489", resourceCulture);
                return value;
            }
        }
        internal static string str49 {
            get {
                System.String value = ResourceManager.GetString("str49", resourceCulture);
                return value;
            }
        }
        internal static string str490 {
            get {
                System.String value = ResourceManager.GetString("str490", resourceCulture);
                return value;
            }
        }
        internal static string str491 {
            get {
                System.String value = ResourceManager.GetString("str491", resourceCulture);
                return value;
            }
        }
        internal static string str492 {
            get {
                System.String value = ResourceManager.GetString("str492", resourceCulture);
                return value;
            }
        }
        internal static string str493 {
            get {
                System.String value = ResourceManager.GetString("str493", resourceCulture);
                return value;
            }
        }
        internal static string str494 {
            get {
                System.String value = ResourceManager.GetString("str494", resourceCulture);
                return value;
            }
        }
        internal static string str495 {
            get {
                System.String value = ResourceManager.GetString("str495", resourceCulture);
                return value;
            }
        }
        internal static string str496 {
            get {
                System.String value = ResourceManager.GetString("str496", resourceCulture);
                return value;
            }
        }
        internal static string str497 {
            get {
                System.String value = ResourceManager.GetString("str497", resourceCulture);
                return value;
            }
        }
        internal static string str498 {
            get {
                System.String value = ResourceManager.GetString("str498", resourceCulture);
                return value;
            }
        }
        internal static string str499 {
            get {
                System.String value = ResourceManager.GetString("str499", resourceCulture);
                return value;
            }
        }
        internal static string str5 {
            get {
                System.String value = ResourceManager.GetString("str5", resourceCulture);
                return value;
            }
        }
        internal static string str50 {
            get {
                System.String value = ResourceManager.GetString("str50", resourceCulture);
                return value;
            }
        }
        internal static string str500 {
            get {
                System.String value = ResourceManager.GetString("str500", resourceCulture);
                return value;
            }
        }
        internal static string str501 {
            get {
                System.String value = ResourceManager.GetString("str501", resourceCulture);
                return value;
            }
        }
        internal static string str502 {
            get {
                System.String value = ResourceManager.GetString("str502", resourceCulture);
                return value;
            }
        }
        internal static string str503 {
            get {
                System.String value = ResourceManager.GetString("str503", resourceCulture);
                return value;
            }
        }
        internal static string str504 {
            get {
                System.String value = ResourceManager.GetString("str504", resourceCulture);
                return value;
            }
        }
        internal static string str505 {
            get {
                System.String value = ResourceManager.GetString("str505", resourceCulture);
                return value;
            }
        }
        internal static string str506 {
            get {
                System.String value = ResourceManager.GetString("str506", resourceCulture);
                return value;
            }
        }
        internal static string str507 {
            get {
                System.String value = ResourceManager.GetString("str507", resourceCulture);
                return value;
            }
        }
        internal static string str508 {
            get {
                System.String value = ResourceManager.GetString("str508", resourceCulture);
                return value;
            }
        }
        internal static string str509 {
            get {
                System.String value = ResourceManager.GetString("str509", resourceCulture);
                return value;
            }
        }
        internal static string str51 {
            get {
                System.String value = ResourceManager.GetString("str51", resourceCulture);
                return value;
            }
        }
        internal static string str510 {
            get {
                System.String value = ResourceManager.GetString("str510", resourceCulture);
                return value;
            }
        }
        internal static string str511 {
            get {
                System.String value = ResourceManager.GetString("str511", resourceCulture);
                return value;
            }
        }
        internal static string str512 {
            get {
                System.String value = ResourceManager.GetString("str512", resourceCulture);
                return value;
            }
        }
        internal static string str513 {
            get {
                System.String value = ResourceManager.GetString("str513", resourceCulture);
                return value;
            }
        }
        internal static string str514 {
            get {
                System.String value = ResourceManager.GetString("str514", resourceCulture);
                return value;
            }
        }
        internal static string str515 {
            get {
                System.String value = ResourceManager.GetString("str515", resourceCulture);
                return value;
            }
        }
        internal static string str516 {
            get {
                System.String value = ResourceManager.GetString("str516", resourceCulture);
                return value;
            }
        }
        internal static string str517 {
            get {
                System.String value = ResourceManager.GetString("str517", resourceCulture);
                return value;
            }
        }
        internal static string str518 {
            get {
                System.String value = ResourceManager.GetString("str518", resourceCulture);
                return value;
            }
        }
        internal static string str519 {
            get {
                System.String value = ResourceManager.GetString("str519", resourceCulture);
                return value;
            }
        }
        internal static string str52 {
            get {
                System.String value = ResourceManager.GetString("str52", resourceCulture);
                return value;
            }
        }
        internal static string str520 {
            get {
                System.String value = ResourceManager.GetString("str520", resourceCulture);
                return value;
            }
        }
        internal static string str521 {
            get {
                System.String value = ResourceManager.GetString("str521", resourceCulture);
                return value;
            }
        }
        internal static string str522 {
            get {
                System.String value = ResourceManager.GetString("str522", resourceCulture);
                return value;
            }
        }
        internal static string str523 {
            get {
                System.String value = ResourceManager.GetString("str523", resourceCulture);
                return value;
            }
        }
        internal static string str524 {
            get {
                System.String value = ResourceManager.GetString("str524", resourceCulture);
                return value;
            }
        }
        internal static string str525 {
            get {
                System.String value = ResourceManager.GetString("str525", resourceCulture);
                return value;
            }
        }
        internal static string str526 {
            get {
                System.String value = ResourceManager.GetString("str526", resourceCulture);
                return value;
            }
        }
        internal static string str527 {
            get {
                System.String value = ResourceManager.GetString("str527", resourceCulture);
                return value;
            }
        }
        internal static string str528 {
            get {
                System.String value = ResourceManager.GetString("str528", resourceCulture);
                return value;
            }
        }
        internal static string str529 {
            get {
                System.String value = ResourceManager.GetString("str529", resourceCulture);
                return value;
            }
        }
        internal static string str53 {
            get {
                System.String value = ResourceManager.GetString("str53", resourceCulture);
                return value;
            }
        }
        internal static string str530 {
            get {
                System.String value = ResourceManager.GetString("str530", resourceCulture);
                return value;
            }
        }
        internal static string str531 {
            get {
                System.String value = ResourceManager.GetString("str531", resourceCulture);
                return value;
            }
        }
        internal static string str532 {
            get {
                System.String value = ResourceManager.GetString("str532", resourceCulture);
                return value;
            }
        }
        internal static string str533 {
            get {
                System.String value = ResourceManager.GetString("str533", resourceCulture);
                return value;
            }
        }
        internal static string str534 {
            get {
                System.String value = ResourceManager.GetString("str534", resourceCulture);
                return value;
            }
        }
        internal static string str535 {
            get {
                System.String value = ResourceManager.GetString("str535", resourceCulture);
                return value;
            }
        }
        internal static string str536 {
            get {
                System.String value = ResourceManager.GetString("str536", resourceCulture);
                return value;
            }
        }
        internal static string str537 {
            get {
                System.String value = ResourceManager.GetString("str537", resourceCulture);
                return value;
            }
        }
        internal static string str538 {
            get {
                System.String value = ResourceManager.GetString("str538", resourceCulture);
                return value;
            }
        }
        internal static string str539 {
            get {
                System.String value = ResourceManager.GetString("str539", resourceCulture);
                return value;
            }
        }
        internal static string str54 {
            get {
                System.String value = ResourceManager.GetString("str54", resourceCulture);
                return value;
            }
        }
        internal static string str540 {
            get {
                System.String value = ResourceManager.GetString("str540", resourceCulture);
                return value;
            }
        }
        internal static string str541 {
            get {
                System.String value = ResourceManager.GetString("str541", resourceCulture);
                return value;
            }
        }
        internal static string str542 {
            get {
                System.String value = ResourceManager.GetString("str542", resourceCulture);
                return value;
            }
        }
        internal static string str543 {
            get {
                System.String value = ResourceManager.GetString("str543", resourceCulture);
                return value;
            }
        }
        internal static string str544 {
            get {
                System.String value = ResourceManager.GetString("str544", resourceCulture);
                return value;
            }
        }
        internal static string str545 {
            get {
                System.String value = ResourceManager.GetString("str545", resourceCulture);
                return value;
            }
        }
        internal static string str546 {
            get {
                System.String value = ResourceManager.GetString("str546", resourceCulture);
                return value;
            }
        }
        internal static string str547 {
            get {
                System.String value = ResourceManager.GetString("str547", resourceCulture);
                return value;
            }
        }
        internal static string str548 {
            get {
                System.String value = ResourceManager.GetString("str548", resourceCulture);
                return value;
            }
        }
        internal static string str549 {
            get {
                System.String value = ResourceManager.GetString("str549", resourceCulture);
                return value;
            }
        }
        internal static string str55 {
            get {
                System.String value = ResourceManager.GetString("str55", resourceCulture);
                return value;
            }
        }
        internal static string str550 {
            get {
                System.String value = ResourceManager.GetString("str550", resourceCulture);
                return value;
            }
        }
        internal static string str551 {
            get {
                System.String value = ResourceManager.GetString("str551", resourceCulture);
                return value;
            }
        }
        internal static string str552 {
            get {
                System.String value = ResourceManager.GetString("str552", resourceCulture);
                return value;
            }
        }
        internal static string str553 {
            get {
                System.String value = ResourceManager.GetString("str553", resourceCulture);
                return value;
            }
        }
        internal static string str554 {
            get {
                System.String value = ResourceManager.GetString("str554", resourceCulture);
                return value;
            }
        }
        internal static string str555 {
            get {
                System.String value = ResourceManager.GetString("str555", resourceCulture);
                return value;
            }
        }
        internal static string str556 {
            get {
                System.String value = ResourceManager.GetString("str556", resourceCulture);
                return value;
            }
        }
        internal static string str557 {
            get {
                System.String value = ResourceManager.GetString("str557", resourceCulture);
                return value;
            }
        }
        internal static string str558 {
            get {
                System.String value = ResourceManager.GetString("str558", resourceCulture);
                return value;
            }
        }
        internal static string str559 {
            get {
                System.String value = ResourceManager.GetString("str559", resourceCulture);
                return value;
            }
        }
        internal static string str56 {
            get {
                System.String value = ResourceManager.GetString("str56", resourceCulture);
                return value;
            }
        }
        internal static string str560 {
            get {
                System.String value = ResourceManager.GetString("str560", resourceCulture);
                return value;
            }
        }
        internal static string str561 {
            get {
                System.String value = ResourceManager.GetString("str561", resourceCulture);
                return value;
            }
        }
        internal static string str562 {
            get {
                System.String value = ResourceManager.GetString("str562", resourceCulture);
                return value;
            }
        }
        internal static string str563 {
            get {
                System.String value = ResourceManager.GetString("str563", resourceCulture);
                return value;
            }
        }
        internal static string str564 {
            get {
                System.String value = ResourceManager.GetString("str564", resourceCulture);
                return value;
            }
        }
        internal static string str565 {
            get {
                System.String value = ResourceManager.GetString("str565", resourceCulture);
                return value;
            }
        }
        internal static string str566 {
            get {
                System.String value = ResourceManager.GetString("str566", resourceCulture);
                return value;
            }
        }
        internal static string str567 {
            get {
                System.String value = ResourceManager.GetString("str567", resourceCulture);
                return value;
            }
        }
        internal static string str568 {
            get {
                System.String value = ResourceManager.GetString("str568", resourceCulture);
                return value;
            }
        }
        internal static string str569 {
            get {
                System.String value = ResourceManager.GetString("str569", resourceCulture);
                return value;
            }
        }
        internal static string str57 {
            get {
                System.String value = ResourceManager.GetString("str57", resourceCulture);
                return value;
            }
        }
        internal static string str570 {
            get {
                System.String value = ResourceManager.GetString("str570", resourceCulture);
                return value;
            }
        }
        internal static string str571 {
            get {
                System.String value = ResourceManager.GetString("str571", resourceCulture);
                return value;
            }
        }
        internal static string str572 {
            get {
                System.String value = ResourceManager.GetString("str572", resourceCulture);
                return value;
            }
        }
        internal static string str573 {
            get {
                System.String value = ResourceManager.GetString("str573", resourceCulture);
                return value;
            }
        }
        internal static string str574 {
            get {
                System.String value = ResourceManager.GetString("str574", resourceCulture);
                return value;
            }
        }
        internal static string str575 {
            get {
                System.String value = ResourceManager.GetString("str575", resourceCulture);
                return value;
            }
        }
        internal static string str576 {
            get {
                System.String value = ResourceManager.GetString("str576", resourceCulture);
                return value;
            }
        }
        internal static string str577 {
            get {
                System.String value = ResourceManager.GetString("str577", resourceCulture);
                return value;
            }
        }
        internal static string str578 {
            get {
                System.String value = ResourceManager.GetString("str578", resourceCulture);
                return value;
            }
        }
        internal static string str579 {
            get {
                System.String value = ResourceManager.GetString("str579", resourceCulture);
                return value;
            }
        }
        internal static string str58 {
            get {
                System.String value = ResourceManager.GetString("str58", resourceCulture);
                return value;
            }
        }
        internal static string str580 {
            get {
                System.String value = ResourceManager.GetString("str580", resourceCulture);
                return value;
            }
        }
        internal static string str581 {
            get {
                System.String value = ResourceManager.GetString("str581", resourceCulture);
                return value;
            }
        }
        internal static string str582 {
            get {
                System.String value = ResourceManager.GetString("str582", resourceCulture);
                return value;
            }
        }
        internal static string str583 {
            get {
                System.String value = ResourceManager.GetString("str583", resourceCulture);
                return value;
            }
        }
        internal static string str584 {
            get {
                System.String value = ResourceManager.GetString("str584", resourceCulture);
                return value;
            }
        }
        internal static string str585 {
            get {
                System.String value = ResourceManager.GetString("str585", resourceCulture);
                return value;
            }
        }
        internal static string str586 {
            get {
                System.String value = ResourceManager.GetString("str586", resourceCulture);
                return value;
            }
        }
        internal static string str587 {
            get {
                System.String value = ResourceManager.GetString("str587", resourceCulture);
                return value;
            }
        }
        internal static string str588 {
            get {
                System.String value = ResourceManager.GetString("str588", resourceCulture);
                return value;
            }
        }
        internal static string str589 {
            get {
                System.String value = ResourceManager.GetString("str589", resourceCulture);
                return value;
            }
        }
        internal static string str59 {
            get {
                System.String value = ResourceManager.GetString("str59", resourceCulture);
                return value;
            }
        }
        internal static string str590 {
            get {
                System.String value = ResourceManager.GetString("str590", resourceCulture);
                return value;
            }
        }
        internal static string str591 {
            get {
                System.String value = ResourceManager.GetString("str591", resourceCulture);
                return value;
            }
        }
        internal static string str592 {
            get {
                System.String value = ResourceManager.GetString("str592", resourceCulture);
                return value;
            }
        }
        internal static string str593 {
            get {
                System.String value = ResourceManager.GetString("str593", resourceCulture);
                return value;
            }
        }
        internal static string str594 {
            get {
                System.String value = ResourceManager.GetString("str594", resourceCulture);
                return value;
            }
        }
        internal static string str595 {
            get {
                System.String value = ResourceManager.GetString("str595", resourceCulture);
                return value;
            }
        }
        internal static string str596 {
            get {
                System.String value = ResourceManager.GetString("str596", resourceCulture);
                return value;
            }
        }
        internal static string str597 {
            get {
                System.String value = ResourceManager.GetString("str597", resourceCulture);
                return value;
            }
        }
        internal static string str598 {
            get {
                System.String value = ResourceManager.GetString("str598", resourceCulture);
                return value;
            }
        }
        internal static string str599 {
            get {
                System.String value = ResourceManager.GetString("str599", resourceCulture);
                return value;
            }
        }
        internal static string str6 {
            get {
                System.String value = ResourceManager.GetString("str6", resourceCulture);
                return value;
            }
        }
        internal static string str60 {
            get {
                System.String value = ResourceManager.GetString("str60", resourceCulture);
                return value;
            }
        }
        internal static string str600 {
            get {
                System.String value = ResourceManager.GetString("str600", resourceCulture);
                return value;
            }
        }
        internal static string str601 {
            get {
                System.String value = ResourceManager.GetString("str601", resourceCulture);
                return value;
            }
        }
        internal static string str602 {
            get {
                System.String value = ResourceManager.GetString("str602", resourceCulture);
                return value;
            }
        }
        internal static string str603 {
            get {
                System.String value = ResourceManager.GetString("str603", resourceCulture);
                return value;
            }
        }
        internal static string str604 {
            get {
                System.String value = ResourceManager.GetString("str604", resourceCulture);
                return value;
            }
        }
        internal static string str605 {
            get {
                System.String value = ResourceManager.GetString("str605", resourceCulture);
                return value;
            }
        }
        internal static string str606 {
            get {
                System.String value = ResourceManager.GetString("str606", resourceCulture);
                return value;
            }
        }
        internal static string str607 {
            get {
                System.String value = ResourceManager.GetString("str607", resourceCulture);
                return value;
            }
        }
        internal static string str608 {
            get {
                System.String value = ResourceManager.GetString("str608", resourceCulture);
                return value;
            }
        }
        internal static string str609 {
            get {
                System.String value = ResourceManager.GetString("str609", resourceCulture);
                return value;
            }
        }
        internal static string str61 {
            get {
                System.String value = ResourceManager.GetString("str61", resourceCulture);
                return value;
            }
        }
        internal static string str610 {
            get {
                System.String value = ResourceManager.GetString("str610", resourceCulture);
                return value;
            }
        }
        internal static string str611 {
            get {
                System.String value = ResourceManager.GetString("str611", resourceCulture);
                return value;
            }
        }
        internal static string str612 {
            get {
                System.String value = ResourceManager.GetString("str612", resourceCulture);
                return value;
            }
        }
        internal static string str613 {
            get {
                System.String value = ResourceManager.GetString("str613", resourceCulture);
                return value;
            }
        }
        internal static string str614 {
            get {
                System.String value = ResourceManager.GetString("str614", resourceCulture);
                return value;
            }
        }
        internal static string str615 {
            get {
                System.String value = ResourceManager.GetString("str615", resourceCulture);
                return value;
            }
        }
        internal static string str616 {
            get {
                System.String value = ResourceManager.GetString("str616", resourceCulture);
                return value;
            }
        }
        internal static string str617 {
            get {
                System.String value = ResourceManager.GetString("str617", resourceCulture);
                return value;
            }
        }
        internal static string str618 {
            get {
                System.String value = ResourceManager.GetString("str618", resourceCulture);
                return value;
            }
        }
        internal static string str619 {
            get {
                System.String value = ResourceManager.GetString("str619", resourceCulture);
                return value;
            }
        }
        internal static string str62 {
            get {
                System.String value = ResourceManager.GetString("str62", resourceCulture);
                return value;
            }
        }
    }
}
