namespace belnonor.componentImpl.PICMICROS.My.Resources {
    using System;
    
    internal sealed partial class Resources {
        internal static string str4110 {
            get {
                return ResourceManager.GetString("str4110", resourceCulture);
            }
        }
        internal static string str4111 {
            get {
                return ResourceManager.GetString("str4111", resourceCulture);
            }
        }
        internal static string str4112 {
            get {
                return ResourceManager.GetString("str4112", resourceCulture);
            }
        }
        internal static string str4113 {
            get {
                return ResourceManager.GetString("str4113", resourceCulture);
            }
        }
        internal static string str4114 {
            get {
                return ResourceManager.GetString("str4114", resourceCulture);
            }
        }
        internal static string str4115 {
            get {
                return ResourceManager.GetString("str4115", resourceCulture);
            }
        }
        internal static string str4116 {
            get {
                return ResourceManager.GetString("str4116", resourceCulture);
            }
        }
        internal static string str4117 {
            get {
                return ResourceManager.GetString("str4117", resourceCulture);
            }
        }
        internal static string str4118 {
            get {
                return ResourceManager.GetString("str4118", resourceCulture);
            }
        }
        internal static string str4119 {
            get {
                return ResourceManager.GetString("str4119", resourceCulture);
            }
        }
        internal static string str412 {
            get {
                return ResourceManager.GetString("str412", resourceCulture);
            }
        }
        internal static string str4120 {
            get {
                return ResourceManager.GetString("str4120", resourceCulture);
            }
        }
        internal static string str4121 {
            get {
                return ResourceManager.GetString("str4121", resourceCulture);
            }
        }
        internal static string str4122 {
            get {
                return ResourceManager.GetString("str4122", resourceCulture);
            }
        }
        internal static string str4123 {
            get {
                return ResourceManager.GetString("str4123", resourceCulture);
            }
        }
        internal static string str4124 {
            get {
                return ResourceManager.GetString("str4124", resourceCulture);
            }
        }
        internal static string str4125 {
            get {
                return ResourceManager.GetString("str4125", resourceCulture);
            }
        }
        internal static string str4126 {
            get {
                return ResourceManager.GetString("str4126", resourceCulture);
            }
        }
        internal static string str4127 {
            get {
                return ResourceManager.GetString("str4127", resourceCulture);
            }
        }
        internal static string str4128 {
            get {
                return ResourceManager.GetString("str4128", resourceCulture);
            }
        }
        internal static string str4129 {
            get {
                return ResourceManager.GetString("str4129", resourceCulture);
            }
        }
        internal static string str413 {
            get {
                return ResourceManager.GetString("str413", resourceCulture);
            }
        }
        internal static string str4130 {
            get {
                return ResourceManager.GetString("str4130", resourceCulture);
            }
        }
        internal static string str4131 {
            get {
                return ResourceManager.GetString("str4131", resourceCulture);
            }
        }
        internal static string str4132 {
            get {
                return ResourceManager.GetString("str4132", resourceCulture);
            }
        }
        internal static string str4133 {
            get {
                return ResourceManager.GetString("str4133", resourceCulture);
            }
        }
        internal static string str414 {
            get {
                return ResourceManager.GetString("str414", resourceCulture);
            }
        }
        internal static string str415 {
            get {
                return ResourceManager.GetString("str415", resourceCulture);
            }
        }
        internal static string str416 {
            get {
                return ResourceManager.GetString("str416", resourceCulture);
            }
        }
        internal static string str417 {
            get {
                return ResourceManager.GetString("str417", resourceCulture);
            }
        }
        internal static string str418 {
            get {
                return ResourceManager.GetString("str418", resourceCulture);
            }
        }
        internal static string str419 {
            get {
                return ResourceManager.GetString("str419", resourceCulture);
            }
        }
        internal static string str42 {
            get {
                return ResourceManager.GetString("str42", resourceCulture);
            }
        }
        internal static string str420 {
            get {
                return ResourceManager.GetString("str420", resourceCulture);
            }
        }
        internal static string str421 {
            get {
                return ResourceManager.GetString("str421", resourceCulture);
            }
        }
        internal static string str422 {
            get {
                return ResourceManager.GetString("str422", resourceCulture);
            }
        }
        internal static string str423 {
            get {
                return ResourceManager.GetString("str423", resourceCulture);
            }
        }
        internal static string str424 {
            get {
                return ResourceManager.GetString("str424", resourceCulture);
            }
        }
        internal static string str425 {
            get {
                return ResourceManager.GetString("str425", resourceCulture);
            }
        }
        internal static string str426 {
            get {
                return ResourceManager.GetString("str426", resourceCulture);
            }
        }
        internal static string str427 {
            get {
                return ResourceManager.GetString("str427", resourceCulture);
            }
        }
        internal static string str428 {
            get {
                return ResourceManager.GetString("str428", resourceCulture);
            }
        }
        internal static string str429 {
            get {
                return ResourceManager.GetString("str429", resourceCulture);
            }
        }
        internal static string str43 {
            get {
                return ResourceManager.GetString("str43", resourceCulture);
            }
        }
        internal static string str430 {
            get {
                return ResourceManager.GetString("str430", resourceCulture);
            }
        }
        internal static string str431 {
            get {
                return ResourceManager.GetString("str431", resourceCulture);
            }
        }
        internal static string str432 {
            get {
                return ResourceManager.GetString("str432", resourceCulture);
            }
        }
        internal static string str433 {
            get {
                return ResourceManager.GetString("str433", resourceCulture);
            }
        }
        internal static string str434 {
            get {
                return ResourceManager.GetString("str434", resourceCulture);
            }
        }
        internal static string str435 {
            get {
                return ResourceManager.GetString("str435", resourceCulture);
            }
        }
        internal static string str436 {
            get {
                return ResourceManager.GetString("str436", resourceCulture);
            }
        }
        internal static string str437 {
            get {
                return ResourceManager.GetString("str437", resourceCulture);
            }
        }
        internal static string str438 {
            get {
                return ResourceManager.GetString("str438", resourceCulture);
            }
        }
        internal static string str439 {
            get {
                return ResourceManager.GetString("str439", resourceCulture);
            }
        }
        internal static string str44 {
            get {
                return ResourceManager.GetString("str44", resourceCulture);
            }
        }
        internal static string str440 {
            get {
                return ResourceManager.GetString("str440", resourceCulture);
            }
        }
        internal static string str441 {
            get {
                return ResourceManager.GetString("str441", resourceCulture);
            }
        }
        internal static string str442 {
            get {
                return ResourceManager.GetString("str442", resourceCulture);
            }
        }
        internal static string str443 {
            get {
                return ResourceManager.GetString("str443", resourceCulture);
            }
        }
        internal static string str444 {
            get {
                return ResourceManager.GetString("str444", resourceCulture);
            }
        }
        internal static string str445 {
            get {
                return ResourceManager.GetString("str445", resourceCulture);
            }
        }
        internal static string str446 {
            get {
                return ResourceManager.GetString("str446", resourceCulture);
            }
        }
        internal static string str447 {
            get {
                return ResourceManager.GetString("str447", resourceCulture);
            }
        }
        internal static string str448 {
            get {
                return ResourceManager.GetString("str448", resourceCulture);
            }
        }
        internal static string str449 {
            get {
                return ResourceManager.GetString("str449", resourceCulture);
            }
        }
        internal static string str45 {
            get {
                return ResourceManager.GetString("str45", resourceCulture);
            }
        }
        internal static string str450 {
            get {
                return ResourceManager.GetString("str450", resourceCulture);
            }
        }
        internal static string str451 {
            get {
                return ResourceManager.GetString("str451", resourceCulture);
            }
        }
        internal static string str452 {
            get {
                return ResourceManager.GetString("str452", resourceCulture);
            }
        }
        internal static string str453 {
            get {
                return ResourceManager.GetString("str453", resourceCulture);
            }
        }
        internal static string str454 {
            get {
                return ResourceManager.GetString("str454", resourceCulture);
            }
        }
        internal static string str455 {
            get {
                return ResourceManager.GetString("str455", resourceCulture);
            }
        }
        internal static string str456 {
            get {
                return ResourceManager.GetString("str456", resourceCulture);
            }
        }
        internal static string str457 {
            get {
                return ResourceManager.GetString("str457", resourceCulture);
            }
        }
        internal static string str458 {
            get {
                return ResourceManager.GetString("str458", resourceCulture);
            }
        }
        internal static string str459 {
            get {
                return ResourceManager.GetString("str459", resourceCulture);
            }
        }
        internal static string str46 {
            get {
                return ResourceManager.GetString("str46", resourceCulture);
            }
        }
        internal static string str460 {
            get {
                return ResourceManager.GetString("str460", resourceCulture);
            }
        }
        internal static string str461 {
            get {
                return ResourceManager.GetString("str461", resourceCulture);
            }
        }
        internal static string str462 {
            get {
                return ResourceManager.GetString("str462", resourceCulture);
            }
        }
        internal static string str463 {
            get {
                return ResourceManager.GetString("str463", resourceCulture);
            }
        }
        internal static string str464 {
            get {
                return ResourceManager.GetString("str464", resourceCulture);
            }
        }
        internal static string str465 {
            get {
                return ResourceManager.GetString("str465", resourceCulture);
            }
        }
        internal static string str466 {
            get {
                return ResourceManager.GetString("str466", resourceCulture);
            }
        }
        internal static string str467 {
            get {
                return ResourceManager.GetString("str467", resourceCulture);
            }
        }
        internal static string str468 {
            get {
                return ResourceManager.GetString("str468", resourceCulture);
            }
        }
        internal static string str469 {
            get {
                return ResourceManager.GetString("str469", resourceCulture);
            }
        }
        internal static string str47 {
            get {
                return ResourceManager.GetString("str47", resourceCulture);
            }
        }
        internal static string str470 {
            get {
                return ResourceManager.GetString("str470", resourceCulture);
            }
        }
        internal static string str471 {
            get {
                return ResourceManager.GetString("str471", resourceCulture);
            }
        }
        internal static string str472 {
            get {
                return ResourceManager.GetString("str472", resourceCulture);
            }
        }
        internal static string str473 {
            get {
                return ResourceManager.GetString("str473", resourceCulture);
            }
        }
        internal static string str474 {
            get {
                return ResourceManager.GetString("str474", resourceCulture);
            }
        }
        internal static string str475 {
            get {
                return ResourceManager.GetString("str475", resourceCulture);
            }
        }
        internal static string str476 {
            get {
                return ResourceManager.GetString("str476", resourceCulture);
            }
        }
        internal static string str477 {
            get {
                return ResourceManager.GetString("str477", resourceCulture);
            }
        }
        internal static string str478 {
            get {
                return ResourceManager.GetString("str478", resourceCulture);
            }
        }
        internal static string str479 {
            get {
                return ResourceManager.GetString("str479", resourceCulture);
            }
        }
        internal static string str48 {
            get {
                return ResourceManager.GetString("str48", resourceCulture);
            }
        }
        internal static string str480 {
            get {
                return ResourceManager.GetString("str480", resourceCulture);
            }
        }
        internal static string str481 {
            get {
                return ResourceManager.GetString("str481", resourceCulture);
            }
        }
        internal static string str482 {
            get {
                return ResourceManager.GetString("str482", resourceCulture);
            }
        }
        internal static string str483 {
            get {
                return ResourceManager.GetString("str483", resourceCulture);
            }
        }
        internal static string str484 {
            get {
                return ResourceManager.GetString("str484", resourceCulture);
            }
        }
        internal static string str485 {
            get {
                return ResourceManager.GetString("str485", resourceCulture);
            }
        }
        internal static string str486 {
            get {
                return ResourceManager.GetString("str486", resourceCulture);
            }
        }
        internal static string str487 {
            get {
                return ResourceManager.GetString("str487", resourceCulture);
            }
        }
        internal static string str488 {
            get {
                return ResourceManager.GetString("str488", resourceCulture);
            }
        }
        internal static string str489 {
            get {
                return ResourceManager.GetString("str489", resourceCulture);
            }
        }
        internal static string str49 {
            get {
                return ResourceManager.GetString("str49", resourceCulture);
            }
        }
        internal static string str490 {
            get {
                return ResourceManager.GetString("str490", resourceCulture);
            }
        }
        internal static string str491 {
            get {
                return ResourceManager.GetString("str491", resourceCulture);
            }
        }
        internal static string str492 {
            get {
                return ResourceManager.GetString("str492", resourceCulture);
            }
        }
        internal static string str493 {
            get {
                return ResourceManager.GetString("str493", resourceCulture);
            }
        }
        internal static string str494 {
            get {
                return ResourceManager.GetString("str494", resourceCulture);
            }
        }
        internal static string str495 {
            get {
                return ResourceManager.GetString("str495", resourceCulture);
            }
        }
        internal static string str496 {
            get {
                return ResourceManager.GetString("str496", resourceCulture);
            }
        }
        internal static string str497 {
            get {
                return ResourceManager.GetString("str497", resourceCulture);
            }
        }
        internal static string str498 {
            get {
                return ResourceManager.GetString("str498", resourceCulture);
            }
        }
        internal static string str499 {
            get {
                return ResourceManager.GetString("str499", resourceCulture);
            }
        }
        internal static string str5 {
            get {
                return ResourceManager.GetString("str5", resourceCulture);
            }
        }
        internal static string str50 {
            get {
                return ResourceManager.GetString("str50", resourceCulture);
            }
        }
        internal static string str500 {
            get {
                return ResourceManager.GetString("str500", resourceCulture);
            }
        }
        internal static string str501 {
            get {
                return ResourceManager.GetString("str501", resourceCulture);
            }
        }
        internal static string str502 {
            get {
                return ResourceManager.GetString("str502", resourceCulture);
            }
        }
        internal static string str503 {
            get {
                return ResourceManager.GetString("str503", resourceCulture);
            }
        }
        internal static string str504 {
            get {
                return ResourceManager.GetString("str504", resourceCulture);
            }
        }
        internal static string str505 {
            get {
                return ResourceManager.GetString("str505", resourceCulture);
            }
        }
        internal static string str506 {
            get {
                return ResourceManager.GetString("str506", resourceCulture);
            }
        }
        internal static string str507 {
            get {
                return ResourceManager.GetString("str507", resourceCulture);
            }
        }
        internal static string str508 {
            get {
                return ResourceManager.GetString("str508", resourceCulture);
            }
        }
        internal static string str509 {
            get {
                return ResourceManager.GetString("str509", resourceCulture);
            }
        }
        internal static string str51 {
            get {
                return ResourceManager.GetString("str51", resourceCulture);
            }
        }
        internal static string str510 {
            get {
                return ResourceManager.GetString("str510", resourceCulture);
            }
        }
        internal static string str511 {
            get {
                return ResourceManager.GetString("str511", resourceCulture);
            }
        }
        internal static string str512 {
            get {
                return ResourceManager.GetString("str512", resourceCulture);
            }
        }
        internal static string str513 {
            get {
                return ResourceManager.GetString("str513", resourceCulture);
            }
        }
        internal static string str514 {
            get {
                return ResourceManager.GetString("str514", resourceCulture);
            }
        }
        internal static string str515 {
            get {
                return ResourceManager.GetString("str515", resourceCulture);
            }
        }
        internal static string str516 {
            get {
                return ResourceManager.GetString("str516", resourceCulture);
            }
        }
        internal static string str517 {
            get {
                return ResourceManager.GetString("str517", resourceCulture);
            }
        }
        internal static string str518 {
            get {
                return ResourceManager.GetString("str518", resourceCulture);
            }
        }
        internal static string str519 {
            get {
                return ResourceManager.GetString("str519", resourceCulture);
            }
        }
        internal static string str52 {
            get {
                return ResourceManager.GetString("str52", resourceCulture);
            }
        }
        internal static string str520 {
            get {
                return ResourceManager.GetString("str520", resourceCulture);
            }
        }
        internal static string str521 {
            get {
                return ResourceManager.GetString("str521", resourceCulture);
            }
        }
        internal static string str522 {
            get {
                return ResourceManager.GetString("str522", resourceCulture);
            }
        }
        internal static string str523 {
            get {
                return ResourceManager.GetString("str523", resourceCulture);
            }
        }
        internal static string str524 {
            get {
                return ResourceManager.GetString("str524", resourceCulture);
            }
        }
        internal static string str525 {
            get {
                return ResourceManager.GetString("str525", resourceCulture);
            }
        }
        internal static string str526 {
            get {
                return ResourceManager.GetString("str526", resourceCulture);
            }
        }
        internal static string str527 {
            get {
                return ResourceManager.GetString("str527", resourceCulture);
            }
        }
        internal static string str528 {
            get {
                return ResourceManager.GetString("str528", resourceCulture);
            }
        }
        internal static string str529 {
            get {
                return ResourceManager.GetString("str529", resourceCulture);
            }
        }
        internal static string str53 {
            get {
                return ResourceManager.GetString("str53", resourceCulture);
            }
        }
        internal static string str530 {
            get {
                return ResourceManager.GetString("str530", resourceCulture);
            }
        }
        internal static string str531 {
            get {
                return ResourceManager.GetString("str531", resourceCulture);
            }
        }
        internal static string str532 {
            get {
                return ResourceManager.GetString("str532", resourceCulture);
            }
        }
        internal static string str533 {
            get {
                return ResourceManager.GetString("str533", resourceCulture);
            }
        }
        internal static string str534 {
            get {
                return ResourceManager.GetString("str534", resourceCulture);
            }
        }
        internal static string str535 {
            get {
                return ResourceManager.GetString("str535", resourceCulture);
            }
        }
        internal static string str536 {
            get {
                return ResourceManager.GetString("str536", resourceCulture);
            }
        }
        internal static string str537 {
            get {
                return ResourceManager.GetString("str537", resourceCulture);
            }
        }
        internal static string str538 {
            get {
                return ResourceManager.GetString("str538", resourceCulture);
            }
        }
        internal static string str539 {
            get {
                return ResourceManager.GetString("str539", resourceCulture);
            }
        }
        internal static string str54 {
            get {
                return ResourceManager.GetString("str54", resourceCulture);
            }
        }
        internal static string str540 {
            get {
                return ResourceManager.GetString("str540", resourceCulture);
            }
        }
        internal static string str541 {
            get {
                return ResourceManager.GetString("str541", resourceCulture);
            }
        }
        internal static string str542 {
            get {
                return ResourceManager.GetString("str542", resourceCulture);
            }
        }
        internal static string str543 {
            get {
                return ResourceManager.GetString("str543", resourceCulture);
            }
        }
        internal static string str544 {
            get {
                return ResourceManager.GetString("str544", resourceCulture);
            }
        }
        internal static string str545 {
            get {
                return ResourceManager.GetString("str545", resourceCulture);
            }
        }
        internal static string str546 {
            get {
                return ResourceManager.GetString("str546", resourceCulture);
            }
        }
        internal static string str547 {
            get {
                return ResourceManager.GetString("str547", resourceCulture);
            }
        }
        internal static string str548 {
            get {
                return ResourceManager.GetString("str548", resourceCulture);
            }
        }
        internal static string str549 {
            get {
                return ResourceManager.GetString("str549", resourceCulture);
            }
        }
        internal static string str55 {
            get {
                return ResourceManager.GetString("str55", resourceCulture);
            }
        }
        internal static string str550 {
            get {
                return ResourceManager.GetString("str550", resourceCulture);
            }
        }
        internal static string str551 {
            get {
                return ResourceManager.GetString("str551", resourceCulture);
            }
        }
        internal static string str552 {
            get {
                return ResourceManager.GetString("str552", resourceCulture);
            }
        }
        internal static string str553 {
            get {
                return ResourceManager.GetString("str553", resourceCulture);
            }
        }
        internal static string str554 {
            get {
                return ResourceManager.GetString("str554", resourceCulture);
            }
        }
        internal static string str555 {
            get {
                return ResourceManager.GetString("str555", resourceCulture);
            }
        }
        internal static string str556 {
            get {
                return ResourceManager.GetString("str556", resourceCulture);
            }
        }
        internal static string str557 {
            get {
                return ResourceManager.GetString("str557", resourceCulture);
            }
        }
        internal static string str558 {
            get {
                return ResourceManager.GetString("str558", resourceCulture);
            }
        }
        internal static string str559 {
            get {
                return ResourceManager.GetString("str559", resourceCulture);
            }
        }
        internal static string str56 {
            get {
                return ResourceManager.GetString("str56", resourceCulture);
            }
        }
        internal static string str560 {
            get {
                return ResourceManager.GetString("str560", resourceCulture);
            }
        }
        internal static string str561 {
            get {
                return ResourceManager.GetString("str561", resourceCulture);
            }
        }
        internal static string str562 {
            get {
                return ResourceManager.GetString("str562", resourceCulture);
            }
        }
        internal static string str563 {
            get {
                return ResourceManager.GetString("str563", resourceCulture);
            }
        }
        internal static string str564 {
            get {
                return ResourceManager.GetString("str564", resourceCulture);
            }
        }
        internal static string str565 {
            get {
                return ResourceManager.GetString("str565", resourceCulture);
            }
        }
        internal static string str566 {
            get {
                return ResourceManager.GetString("str566", resourceCulture);
            }
        }
        internal static string str567 {
            get {
                return ResourceManager.GetString("str567", resourceCulture);
            }
        }
        internal static string str568 {
            get {
                return ResourceManager.GetString("str568", resourceCulture);
            }
        }
        internal static string str569 {
            get {
                return ResourceManager.GetString("str569", resourceCulture);
            }
        }
        internal static string str57 {
            get {
                return ResourceManager.GetString("str57", resourceCulture);
            }
        }
        internal static string str570 {
            get {
                return ResourceManager.GetString("str570", resourceCulture);
            }
        }
        internal static string str571 {
            get {
                return ResourceManager.GetString("str571", resourceCulture);
            }
        }
        internal static string str572 {
            get {
                return ResourceManager.GetString("str572", resourceCulture);
            }
        }
        internal static string str573 {
            get {
                return ResourceManager.GetString("str573", resourceCulture);
            }
        }
        internal static string str574 {
            get {
                return ResourceManager.GetString("str574", resourceCulture);
            }
        }
        internal static string str575 {
            get {
                return ResourceManager.GetString("str575", resourceCulture);
            }
        }
        internal static string str576 {
            get {
                return ResourceManager.GetString("str576", resourceCulture);
            }
        }
        internal static string str577 {
            get {
                return ResourceManager.GetString("str577", resourceCulture);
            }
        }
        internal static string str578 {
            get {
                return ResourceManager.GetString("str578", resourceCulture);
            }
        }
        internal static string str579 {
            get {
                return ResourceManager.GetString("str579", resourceCulture);
            }
        }
        internal static string str58 {
            get {
                return ResourceManager.GetString("str58", resourceCulture);
            }
        }
        internal static string str580 {
            get {
                return ResourceManager.GetString("str580", resourceCulture);
            }
        }
        internal static string str581 {
            get {
                return ResourceManager.GetString("str581", resourceCulture);
            }
        }
        internal static string str582 {
            get {
                return ResourceManager.GetString("str582", resourceCulture);
            }
        }
        internal static string str583 {
            get {
                return ResourceManager.GetString("str583", resourceCulture);
            }
        }
        internal static string str584 {
            get {
                return ResourceManager.GetString("str584", resourceCulture);
            }
        }
        internal static string str585 {
            get {
                return ResourceManager.GetString("str585", resourceCulture);
            }
        }
        internal static string str586 {
            get {
                return ResourceManager.GetString("str586", resourceCulture);
            }
        }
        internal static string str587 {
            get {
                return ResourceManager.GetString("str587", resourceCulture);
            }
        }
        internal static string str588 {
            get {
                return ResourceManager.GetString("str588", resourceCulture);
            }
        }
        internal static string str589 {
            get {
                return ResourceManager.GetString("str589", resourceCulture);
            }
        }
        internal static string str59 {
            get {
                return ResourceManager.GetString("str59", resourceCulture);
            }
        }
        internal static string str590 {
            get {
                return ResourceManager.GetString("str590", resourceCulture);
            }
        }
        internal static string str591 {
            get {
                return ResourceManager.GetString("str591", resourceCulture);
            }
        }
        internal static string str592 {
            get {
                return ResourceManager.GetString("str592", resourceCulture);
            }
        }
        internal static string str593 {
            get {
                return ResourceManager.GetString("str593", resourceCulture);
            }
        }
        internal static string str594 {
            get {
                return ResourceManager.GetString("str594", resourceCulture);
            }
        }
        internal static string str595 {
            get {
                return ResourceManager.GetString("str595", resourceCulture);
            }
        }
        internal static string str596 {
            get {
                return ResourceManager.GetString("str596", resourceCulture);
            }
        }
        internal static string str597 {
            get {
                return ResourceManager.GetString("str597", resourceCulture);
            }
        }
        internal static string str598 {
            get {
                return ResourceManager.GetString("str598", resourceCulture);
            }
        }
        internal static string str599 {
            get {
                return ResourceManager.GetString("str599", resourceCulture);
            }
        }
        internal static string str6 {
            get {
                return ResourceManager.GetString("str6", resourceCulture);
            }
        }
        internal static string str60 {
            get {
                return ResourceManager.GetString("str60", resourceCulture);
            }
        }
        internal static string str600 {
            get {
                return ResourceManager.GetString("str600", resourceCulture);
            }
        }
        internal static string str601 {
            get {
                return ResourceManager.GetString("str601", resourceCulture);
            }
        }
        internal static string str602 {
            get {
                return ResourceManager.GetString("str602", resourceCulture);
            }
        }
        internal static string str603 {
            get {
                return ResourceManager.GetString("str603", resourceCulture);
            }
        }
        internal static string str604 {
            get {
                return ResourceManager.GetString("str604", resourceCulture);
            }
        }
        internal static string str605 {
            get {
                return ResourceManager.GetString("str605", resourceCulture);
            }
        }
        internal static string str606 {
            get {
                return ResourceManager.GetString("str606", resourceCulture);
            }
        }
        internal static string str607 {
            get {
                return ResourceManager.GetString("str607", resourceCulture);
            }
        }
        internal static string str608 {
            get {
                return ResourceManager.GetString("str608", resourceCulture);
            }
        }
        internal static string str609 {
            get {
                return ResourceManager.GetString("str609", resourceCulture);
            }
        }
        internal static string str61 {
            get {
                return ResourceManager.GetString("str61", resourceCulture);
            }
        }
        internal static string str610 {
            get {
                return ResourceManager.GetString("str610", resourceCulture);
            }
        }
        internal static string str611 {
            get {
                return ResourceManager.GetString("str611", resourceCulture);
            }
        }
        internal static string str612 {
            get {
                return ResourceManager.GetString("str612", resourceCulture);
            }
        }
        internal static string str613 {
            get {
                return ResourceManager.GetString("str613", resourceCulture);
            }
        }
        internal static string str614 {
            get {
                return ResourceManager.GetString("str614", resourceCulture);
            }
        }
        internal static string str615 {
            get {
                return ResourceManager.GetString("str615", resourceCulture);
            }
        }
        internal static string str616 {
            get {
                return ResourceManager.GetString("str616", resourceCulture);
            }
        }
        internal static string str617 {
            get {
                return ResourceManager.GetString("str617", resourceCulture);
            }
        }
        internal static string str618 {
            get {
                return ResourceManager.GetString("str618", resourceCulture);
            }
        }
        internal static string str619 {
            get {
                return ResourceManager.GetString("str619", resourceCulture);
            }
        }
        internal static string str62 {
            get {
                return ResourceManager.GetString("str62", resourceCulture);
            }
        }
    }
}
