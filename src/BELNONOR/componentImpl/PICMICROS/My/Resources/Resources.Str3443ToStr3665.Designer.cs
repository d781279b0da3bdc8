namespace belnonor.componentImpl.PICMICROS.My.Resources {
    internal sealed partial class Resources {
        internal static string str3443 {
            get {
                return ResourceManager.GetString("str3443", resourceCulture);
            }
        }
        internal static string str3444 {
            get {
                return ResourceManager.GetString("str3444", resourceCulture);
            }
        }
        internal static string str3445 {
            get {
                return ResourceManager.GetString("str3445", resourceCulture);
            }
        }
        internal static string str3446 {
            get {
                return ResourceManager.GetString("str3446", resourceCulture);
            }
        }
        internal static string str3447 {
            get {
                return ResourceManager.GetString("str3447", resourceCulture);
            }
        }
        internal static string str3448 {
            get {
                return ResourceManager.GetString("str3448", resourceCulture);
            }
        }
        internal static string str3449 {
            get {
                return ResourceManager.GetString("str3449", resourceCulture);
            }
        }
        internal static string str345 {
            get {
                return ResourceManager.GetString("str345", resourceCulture);
            }
        }
        internal static string str3450 {
            get {
                return ResourceManager.GetString("str3450", resourceCulture);
            }
        }
        internal static string str3451 {
            get {
                return ResourceManager.GetString("str3451", resourceCulture);
            }
        }
        internal static string str3452 {
            get {
                return ResourceManager.GetString("str3452", resourceCulture);
            }
        }
        internal static string str3453 {
            get {
                return ResourceManager.GetString("str3453", resourceCulture);
            }
        }
        internal static string str3454 {
            get {
                return ResourceManager.GetString("str3454", resourceCulture);
            }
        }
        internal static string str3455 {
            get {
                return ResourceManager.GetString("str3455", resourceCulture);
            }
        }
        internal static string str3456 {
            get {
                return ResourceManager.GetString("str3456", resourceCulture);
            }
        }
        internal static string str3457 {
            get {
                return ResourceManager.GetString("str3457", resourceCulture);
            }
        }
        internal static string str3458 {
            get {
                return ResourceManager.GetString("str3458", resourceCulture);
            }
        }
        internal static string str3459 {
            get {
                return ResourceManager.GetString("str3459", resourceCulture);
            }
        }
        internal static string str346 {
            get {
                return ResourceManager.GetString("str346", resourceCulture);
            }
        }
        internal static string str3460 {
            get {
                return ResourceManager.GetString("str3460", resourceCulture);
            }
        }
        internal static string str3461 {
            get {
                return ResourceManager.GetString("str3461", resourceCulture);
            }
        }
        internal static string str3462 {
            get {
                return ResourceManager.GetString("str3462", resourceCulture);
            }
        }
        internal static string str3463 {
            get {
                return ResourceManager.GetString("str3463", resourceCulture);
            }
        }
        internal static string str3464 {
            get {
                return ResourceManager.GetString("str3464", resourceCulture);
            }
        }
        internal static string str3465 {
            get {
                return ResourceManager.GetString("str3465", resourceCulture);
            }
        }
        internal static string str3466 {
            get {
                return ResourceManager.GetString("str3466", resourceCulture);
            }
        }
        internal static string str3467 {
            get {
                return ResourceManager.GetString("str3467", resourceCulture);
            }
        }
        internal static string str3468 {
            get {
                return ResourceManager.GetString("str3468", resourceCulture);
            }
        }
        internal static string str3469 {
            get {
                return ResourceManager.GetString("str3469", resourceCulture);
            }
        }
        internal static string str347 {
            get {
                return ResourceManager.GetString("str347", resourceCulture);
            }
        }
        internal static string str3470 {
            get {
                return ResourceManager.GetString("str3470", resourceCulture);
            }
        }
        internal static string str3471 {
            get {
                return ResourceManager.GetString("str3471", resourceCulture);
            }
        }
        internal static string str3472 {
            get {
                return ResourceManager.GetString("str3472", resourceCulture);
            }
        }
        internal static string str3473 {
            get {
                return ResourceManager.GetString("str3473", resourceCulture);
            }
        }
        internal static string str3474 {
            get {
                return ResourceManager.GetString("str3474", resourceCulture);
            }
        }
        internal static string str3475 {
            get {
                return ResourceManager.GetString("str3475", resourceCulture);
            }
        }
        internal static string str3476 {
            get {
                return ResourceManager.GetString("str3476", resourceCulture);
            }
        }
        internal static string str3477 {
            get {
                return ResourceManager.GetString("str3477", resourceCulture);
            }
        }
        internal static string str3478 {
            get {
                return ResourceManager.GetString("str3478", resourceCulture);
            }
        }
        internal static string str3479 {
            get {
                return ResourceManager.GetString("str3479", resourceCulture);
            }
        }
        internal static string str348 {
            get {
                return ResourceManager.GetString("str348", resourceCulture);
            }
        }
        internal static string str3480 {
            get {
                return ResourceManager.GetString("str3480", resourceCulture);
            }
        }
        internal static string str3481 {
            get {
                return ResourceManager.GetString("str3481", resourceCulture);
            }
        }
        internal static string str3482 {
            get {
                return ResourceManager.GetString("str3482", resourceCulture);
            }
        }
        internal static string str3483 {
            get {
                return ResourceManager.GetString("str3483", resourceCulture);
            }
        }
        internal static string str3484 {
            get {
                return ResourceManager.GetString("str3484", resourceCulture);
            }
        }
        internal static string str3485 {
            get {
                return ResourceManager.GetString("str3485", resourceCulture);
            }
        }
        internal static string str3486 {
            get {
                return ResourceManager.GetString("str3486", resourceCulture);
            }
        }
        internal static string str3487 {
            get {
                return ResourceManager.GetString("str3487", resourceCulture);
            }
        }
        internal static string str3488 {
            get {
                return ResourceManager.GetString("str3488", resourceCulture);
            }
        }
        internal static string str3489 {
            get {
                return ResourceManager.GetString("str3489", resourceCulture);
            }
        }
        internal static string str349 {
            get {
                return ResourceManager.GetString("str349", resourceCulture);
            }
        }
        internal static string str3490 {
            get {
                return ResourceManager.GetString("str3490", resourceCulture);
            }
        }
        internal static string str3491 {
            get {
                return ResourceManager.GetString("str3491", resourceCulture);
            }
        }
        internal static string str3492 {
            get {
                return ResourceManager.GetString("str3492", resourceCulture);
            }
        }
        internal static string str3493 {
            get {
                return ResourceManager.GetString("str3493", resourceCulture);
            }
        }
        internal static string str3494 {
            get {
                return ResourceManager.GetString("str3494", resourceCulture);
            }
        }
        internal static string str3495 {
            get {
                return ResourceManager.GetString("str3495", resourceCulture);
            }
        }
        internal static string str3496 {
            get {
                return ResourceManager.GetString("str3496", resourceCulture);
            }
        }
        internal static string str3497 {
            get {
                return ResourceManager.GetString("str3497", resourceCulture);
            }
        }
        internal static string str3498 {
            get {
                return ResourceManager.GetString("str3498", resourceCulture);
            }
        }
        internal static string str3499 {
            get {
                return ResourceManager.GetString("str3499", resourceCulture);
            }
        }
        internal static string str35 {
            get {
                return ResourceManager.GetString("str35", resourceCulture);
            }
        }
        internal static string str350 {
            get {
                return ResourceManager.GetString("str350", resourceCulture);
            }
        }
        internal static string str3500 {
            get {
                return ResourceManager.GetString("str3500", resourceCulture);
            }
        }
        internal static string str3501 {
            get {
                return ResourceManager.GetString("str3501", resourceCulture);
            }
        }
        internal static string str3502 {
            get {
                return ResourceManager.GetString("str3502", resourceCulture);
            }
        }
        internal static string str3503 {
            get {
                return ResourceManager.GetString("str3503", resourceCulture);
            }
        }
        internal static string str3504 {
            get {
                return ResourceManager.GetString("str3504", resourceCulture);
            }
        }
        internal static string str3505 {
            get {
                return ResourceManager.GetString("str3505", resourceCulture);
            }
        }
        internal static string str3506 {
            get {
                return ResourceManager.GetString("str3506", resourceCulture);
            }
        }
        internal static string str3507 {
            get {
                return ResourceManager.GetString("str3507", resourceCulture);
            }
        }
        internal static string str3508 {
            get {
                return ResourceManager.GetString("str3508", resourceCulture);
            }
        }
        internal static string str3509 {
            get {
                return ResourceManager.GetString("str3509", resourceCulture);
            }
        }
        internal static string str351 {
            get {
                return ResourceManager.GetString("str351", resourceCulture);
            }
        }
        internal static string str3510 {
            get {
                return ResourceManager.GetString("str3510", resourceCulture);
            }
        }
        internal static string str3511 {
            get {
                return ResourceManager.GetString("str3511", resourceCulture);
            }
        }
        internal static string str3512 {
            get {
                return ResourceManager.GetString("str3512", resourceCulture);
            }
        }
        internal static string str3513 {
            get {
                return ResourceManager.GetString("str3513", resourceCulture);
            }
        }
        internal static string str3514 {
            get {
                return ResourceManager.GetString("str3514", resourceCulture);
            }
        }
        internal static string str3515 {
            get {
                return ResourceManager.GetString("str3515", resourceCulture);
            }
        }
        internal static string str3516 {
            get {
                return ResourceManager.GetString("str3516", resourceCulture);
            }
        }
        internal static string str3517 {
            get {
                return ResourceManager.GetString("str3517", resourceCulture);
            }
        }
        internal static string str3518 {
            get {
                return ResourceManager.GetString("str3518", resourceCulture);
            }
        }
        internal static string str3519 {
            get {
                return ResourceManager.GetString("str3519", resourceCulture);
            }
        }
        internal static string str352 {
            get {
                return ResourceManager.GetString("str352", resourceCulture);
            }
        }
        internal static string str3520 {
            get {
                return ResourceManager.GetString("str3520", resourceCulture);
            }
        }
        internal static string str3521 {
            get {
                return ResourceManager.GetString("str3521", resourceCulture);
            }
        }
        internal static string str3522 {
            get {
                return ResourceManager.GetString("str3522", resourceCulture);
            }
        }
        internal static string str3523 {
            get {
                return ResourceManager.GetString("str3523", resourceCulture);
            }
        }
        internal static string str3524 {
            get {
                return ResourceManager.GetString("str3524", resourceCulture);
            }
        }
        internal static string str3525 {
            get {
                return ResourceManager.GetString("str3525", resourceCulture);
            }
        }
        internal static string str3526 {
            get {
                return ResourceManager.GetString("str3526", resourceCulture);
            }
        }
        internal static string str3527 {
            get {
                return ResourceManager.GetString("str3527", resourceCulture);
            }
        }
        internal static string str3528 {
            get {
                return ResourceManager.GetString("str3528", resourceCulture);
            }
        }
        internal static string str3529 {
            get {
                return ResourceManager.GetString("str3529", resourceCulture);
            }
        }
        internal static string str353 {
            get {
                return ResourceManager.GetString("str353", resourceCulture);
            }
        }
        internal static string str3530 {
            get {
                return ResourceManager.GetString("str3530", resourceCulture);
            }
        }
        internal static string str3531 {
            get {
                return ResourceManager.GetString("str3531", resourceCulture);
            }
        }
        internal static string str3532 {
            get {
                return ResourceManager.GetString("str3532", resourceCulture);
            }
        }
        internal static string str3533 {
            get {
                return ResourceManager.GetString("str3533", resourceCulture);
            }
        }
        internal static string str3534 {
            get {
                return ResourceManager.GetString("str3534", resourceCulture);
            }
        }
        internal static string str3535 {
            get {
                return ResourceManager.GetString("str3535", resourceCulture);
            }
        }
        internal static string str3536 {
            get {
                return ResourceManager.GetString("str3536", resourceCulture);
            }
        }
        internal static string str3537 {
            get {
                return ResourceManager.GetString("str3537", resourceCulture);
            }
        }
        internal static string str3538 {
            get {
                return ResourceManager.GetString("str3538", resourceCulture);
            }
        }
        internal static string str3539 {
            get {
                return ResourceManager.GetString("str3539", resourceCulture);
            }
        }
        internal static string str354 {
            get {
                return ResourceManager.GetString("str354", resourceCulture);
            }
        }
        internal static string str3540 {
            get {
                return ResourceManager.GetString("str3540", resourceCulture);
            }
        }
        internal static string str3541 {
            get {
                return ResourceManager.GetString("str3541", resourceCulture);
            }
        }
        internal static string str3542 {
            get {
                return ResourceManager.GetString("str3542", resourceCulture);
            }
        }
        internal static string str3543 {
            get {
                return ResourceManager.GetString("str3543", resourceCulture);
            }
        }
        internal static string str3544 {
            get {
                return ResourceManager.GetString("str3544", resourceCulture);
            }
        }
        internal static string str3545 {
            get {
                return ResourceManager.GetString("str3545", resourceCulture);
            }
        }
        internal static string str3546 {
            get {
                return ResourceManager.GetString("str3546", resourceCulture);
            }
        }
        internal static string str3547 {
            get {
                return ResourceManager.GetString("str3547", resourceCulture);
            }
        }
        internal static string str3548 {
            get {
                return ResourceManager.GetString("str3548", resourceCulture);
            }
        }
        internal static string str3549 {
            get {
                return ResourceManager.GetString("str3549", resourceCulture);
            }
        }
        internal static string str355 {
            get {
                return ResourceManager.GetString("str355", resourceCulture);
            }
        }
        internal static string str3550 {
            get {
                return ResourceManager.GetString("str3550", resourceCulture);
            }
        }
        internal static string str3551 {
            get {
                return ResourceManager.GetString("str3551", resourceCulture);
            }
        }
        internal static string str3552 {
            get {
                return ResourceManager.GetString("str3552", resourceCulture);
            }
        }
        internal static string str3553 {
            get {
                return ResourceManager.GetString("str3553", resourceCulture);
            }
        }
        internal static string str3554 {
            get {
                return ResourceManager.GetString("str3554", resourceCulture);
            }
        }
        internal static string str3555 {
            get {
                return ResourceManager.GetString("str3555", resourceCulture);
            }
        }
        internal static string str3556 {
            get {
                return ResourceManager.GetString("str3556", resourceCulture);
            }
        }
        internal static string str3557 {
            get {
                return ResourceManager.GetString("str3557", resourceCulture);
            }
        }
        internal static string str3558 {
            get {
                return ResourceManager.GetString("str3558", resourceCulture);
            }
        }
        internal static string str3559 {
            get {
                return ResourceManager.GetString("str3559", resourceCulture);
            }
        }
        internal static string str356 {
            get {
                return ResourceManager.GetString("str356", resourceCulture);
            }
        }
        internal static string str3560 {
            get {
                return ResourceManager.GetString("str3560", resourceCulture);
            }
        }
        internal static string str3561 {
            get {
                return ResourceManager.GetString("str3561", resourceCulture);
            }
        }
        internal static string str3562 {
            get {
                return ResourceManager.GetString("str3562", resourceCulture);
            }
        }
        internal static string str3563 {
            get {
                return ResourceManager.GetString("str3563", resourceCulture);
            }
        }
        internal static string str3564 {
            get {
                return ResourceManager.GetString("str3564", resourceCulture);
            }
        }
        internal static string str3565 {
            get {
                return ResourceManager.GetString("str3565", resourceCulture);
            }
        }
        internal static string str3566 {
            get {
                return ResourceManager.GetString("str3566", resourceCulture);
            }
        }
        internal static string str3567 {
            get {
                return ResourceManager.GetString("str3567", resourceCulture);
            }
        }
        internal static string str3568 {
            get {
                return ResourceManager.GetString("str3568", resourceCulture);
            }
        }
        internal static string str3569 {
            get {
                return ResourceManager.GetString("str3569", resourceCulture);
            }
        }
        internal static string str357 {
            get {
                return ResourceManager.GetString("str357", resourceCulture);
            }
        }
        internal static string str3570 {
            get {
                return ResourceManager.GetString("str3570", resourceCulture);
            }
        }
        internal static string str3571 {
            get {
                return ResourceManager.GetString("str3571", resourceCulture);
            }
        }
        internal static string str3572 {
            get {
                return ResourceManager.GetString("str3572", resourceCulture);
            }
        }
        internal static string str3573 {
            get {
                return ResourceManager.GetString("str3573", resourceCulture);
            }
        }
        internal static string str3574 {
            get {
                return ResourceManager.GetString("str3574", resourceCulture);
            }
        }
        internal static string str3575 {
            get {
                return ResourceManager.GetString("str3575", resourceCulture);
            }
        }
        internal static string str3576 {
            get {
                return ResourceManager.GetString("str3576", resourceCulture);
            }
        }
        internal static string str3577 {
            get {
                return ResourceManager.GetString("str3577", resourceCulture);
            }
        }
        internal static string str3578 {
            get {
                return ResourceManager.GetString("str3578", resourceCulture);
            }
        }
        internal static string str3579 {
            get {
                return ResourceManager.GetString("str3579", resourceCulture);
            }
        }
        internal static string str358 {
            get {
                return ResourceManager.GetString("str358", resourceCulture);
            }
        }
        internal static string str3580 {
            get {
                return ResourceManager.GetString("str3580", resourceCulture);
            }
        }
        internal static string str3581 {
            get {
                return ResourceManager.GetString("str3581", resourceCulture);
            }
        }
        internal static string str3582 {
            get {
                return ResourceManager.GetString("str3582", resourceCulture);
            }
        }
        internal static string str3583 {
            get {
                return ResourceManager.GetString("str3583", resourceCulture);
            }
        }
        internal static string str3584 {
            get {
                return ResourceManager.GetString("str3584", resourceCulture);
            }
        }
        internal static string str3585 {
            get {
                return ResourceManager.GetString("str3585", resourceCulture);
            }
        }
        internal static string str3586 {
            get {
                return ResourceManager.GetString("str3586", resourceCulture);
            }
        }
        internal static string str3587 {
            get {
                return ResourceManager.GetString("str3587", resourceCulture);
            }
        }
        internal static string str3588 {
            get {
                return ResourceManager.GetString("str3588", resourceCulture);
            }
        }
        internal static string str3589 {
            get {
                return ResourceManager.GetString("str3589", resourceCulture);
            }
        }
        internal static string str359 {
            get {
                return ResourceManager.GetString("str359", resourceCulture);
            }
        }
        internal static string str3590 {
            get {
                return ResourceManager.GetString("str3590", resourceCulture);
            }
        }
        internal static string str3591 {
            get {
                return ResourceManager.GetString("str3591", resourceCulture);
            }
        }
        internal static string str3592 {
            get {
                return ResourceManager.GetString("str3592", resourceCulture);
            }
        }
        internal static string str3593 {
            get {
                return ResourceManager.GetString("str3593", resourceCulture);
            }
        }
        internal static string str3594 {
            get {
                return ResourceManager.GetString("str3594", resourceCulture);
            }
        }
        internal static string str3595 {
            get {
                return ResourceManager.GetString("str3595", resourceCulture);
            }
        }
        internal static string str3596 {
            get {
                return ResourceManager.GetString("str3596", resourceCulture);
            }
        }
        internal static string str3597 {
            get {
                return ResourceManager.GetString("str3597", resourceCulture);
            }
        }
        internal static string str3598 {
            get {
                return ResourceManager.GetString("str3598", resourceCulture);
            }
        }
        internal static string str3599 {
            get {
                return ResourceManager.GetString("str3599", resourceCulture);
            }
        }
        internal static string str36 {
            get {
                return ResourceManager.GetString("str36", resourceCulture);
            }
        }
        internal static string str360 {
            get {
                return ResourceManager.GetString("str360", resourceCulture);
            }
        }
        internal static string str3600 {
            get {
                return ResourceManager.GetString("str3600", resourceCulture);
            }
        }
        internal static string str3601 {
            get {
                return ResourceManager.GetString("str3601", resourceCulture);
            }
        }
        internal static string str3602 {
            get {
                return ResourceManager.GetString("str3602", resourceCulture);
            }
        }
        internal static string str3603 {
            get {
                return ResourceManager.GetString("str3603", resourceCulture);
            }
        }
        internal static string str3604 {
            get {
                return ResourceManager.GetString("str3604", resourceCulture);
            }
        }
        internal static string str3605 {
            get {
                return ResourceManager.GetString("str3605", resourceCulture);
            }
        }
        internal static string str3606 {
            get {
                return ResourceManager.GetString("str3606", resourceCulture);
            }
        }
        internal static string str3607 {
            get {
                return ResourceManager.GetString("str3607", resourceCulture);
            }
        }
        internal static string str3608 {
            get {
                return ResourceManager.GetString("str3608", resourceCulture);
            }
        }
        internal static string str3609 {
            get {
                return ResourceManager.GetString("str3609", resourceCulture);
            }
        }
        internal static string str361 {
            get {
                return ResourceManager.GetString("str361", resourceCulture);
            }
        }
        internal static string str3610 {
            get {
                return ResourceManager.GetString("str3610", resourceCulture);
            }
        }
        internal static string str3611 {
            get {
                return ResourceManager.GetString("str3611", resourceCulture);
            }
        }
        internal static string str3612 {
            get {
                return ResourceManager.GetString("str3612", resourceCulture);
            }
        }
        internal static string str3613 {
            get {
                return ResourceManager.GetString("str3613", resourceCulture);
            }
        }
        internal static string str3614 {
            get {
                return ResourceManager.GetString("str3614", resourceCulture);
            }
        }
        internal static string str3615 {
            get {
                return ResourceManager.GetString("str3615", resourceCulture);
            }
        }
        internal static string str3616 {
            get {
                return ResourceManager.GetString("str3616", resourceCulture);
            }
        }
        internal static string str3617 {
            get {
                return ResourceManager.GetString("str3617", resourceCulture);
            }
        }
        internal static string str3618 {
            get {
                return ResourceManager.GetString("str3618", resourceCulture);
            }
        }
        internal static string str3619 {
            get {
                return ResourceManager.GetString("str3619", resourceCulture);
            }
        }
        internal static string str362 {
            get {
                return ResourceManager.GetString("str362", resourceCulture);
            }
        }
        internal static string str3620 {
            get {
                return ResourceManager.GetString("str3620", resourceCulture);
            }
        }
        internal static string str3621 {
            get {
                return ResourceManager.GetString("str3621", resourceCulture);
            }
        }
        internal static string str3622 {
            get {
                return ResourceManager.GetString("str3622", resourceCulture);
            }
        }
        internal static string str3623 {
            get {
                return ResourceManager.GetString("str3623", resourceCulture);
            }
        }
        internal static string str3624 {
            get {
                return ResourceManager.GetString("str3624", resourceCulture);
            }
        }
        internal static string str3625 {
            get {
                return ResourceManager.GetString("str3625", resourceCulture);
            }
        }
        internal static string str3626 {
            get {
                return ResourceManager.GetString("str3626", resourceCulture);
            }
        }
        internal static string str3627 {
            get {
                return ResourceManager.GetString("str3627", resourceCulture);
            }
        }
        internal static string str3628 {
            get {
                return ResourceManager.GetString("str3628", resourceCulture);
            }
        }
        internal static string str3629 {
            get {
                return ResourceManager.GetString("str3629", resourceCulture);
            }
        }
        internal static string str363 {
            get {
                return ResourceManager.GetString("str363", resourceCulture);
            }
        }
        internal static string str3630 {
            get {
                return ResourceManager.GetString("str3630", resourceCulture);
            }
        }
        internal static string str3631 {
            get {
                return ResourceManager.GetString("str3631", resourceCulture);
            }
        }
        internal static string str3632 {
            get {
                return ResourceManager.GetString("str3632", resourceCulture);
            }
        }
        internal static string str3633 {
            get {
                return ResourceManager.GetString("str3633", resourceCulture);
            }
        }
        internal static string str3634 {
            get {
                return ResourceManager.GetString("str3634", resourceCulture);
            }
        }
        internal static string str3635 {
            get {
                return ResourceManager.GetString("str3635", resourceCulture);
            }
        }
        internal static string str3636 {
            get {
                return ResourceManager.GetString("str3636", resourceCulture);
            }
        }
        internal static string str3637 {
            get {
                return ResourceManager.GetString("str3637", resourceCulture);
            }
        }
        internal static string str3638 {
            get {
                return ResourceManager.GetString("str3638", resourceCulture);
            }
        }
        internal static string str3639 {
            get {
                return ResourceManager.GetString("str3639", resourceCulture);
            }
        }
        internal static string str364 {
            get {
                return ResourceManager.GetString("str364", resourceCulture);
            }
        }
        internal static string str3640 {
            get {
                return ResourceManager.GetString("str3640", resourceCulture);
            }
        }
        internal static string str3641 {
            get {
                return ResourceManager.GetString("str3641", resourceCulture);
            }
        }
        internal static string str3642 {
            get {
                return ResourceManager.GetString("str3642", resourceCulture);
            }
        }
        internal static string str3643 {
            get {
                return ResourceManager.GetString("str3643", resourceCulture);
            }
        }
        internal static string str3644 {
            get {
                return ResourceManager.GetString("str3644", resourceCulture);
            }
        }
        internal static string str3645 {
            get {
                return ResourceManager.GetString("str3645", resourceCulture);
            }
        }
        internal static string str3646 {
            get {
                return ResourceManager.GetString("str3646", resourceCulture);
            }
        }
        internal static string str3647 {
            get {
                return ResourceManager.GetString("str3647", resourceCulture);
            }
        }
        internal static string str3648 {
            get {
                return ResourceManager.GetString("str3648", resourceCulture);
            }
        }
        internal static string str3649 {
            get {
                return ResourceManager.GetString("str3649", resourceCulture);
            }
        }
        internal static string str365 {
            get {
                return ResourceManager.GetString("str365", resourceCulture);
            }
        }
        internal static string str3650 {
            get {
                return ResourceManager.GetString("str3650", resourceCulture);
            }
        }
        internal static string str3651 {
            get {
                return ResourceManager.GetString("str3651", resourceCulture);
            }
        }
        internal static string str3652 {
            get {
                return ResourceManager.GetString("str3652", resourceCulture);
            }
        }
        internal static string str3653 {
            get {
                return ResourceManager.GetString("str3653", resourceCulture);
            }
        }
        internal static string str3654 {
            get {
                return ResourceManager.GetString("str3654", resourceCulture);
            }
        }
        internal static string str3655 {
            get {
                return ResourceManager.GetString("str3655", resourceCulture);
            }
        }
        internal static string str3656 {
            get {
                return ResourceManager.GetString("str3656", resourceCulture);
            }
        }
        internal static string str3657 {
            get {
                return ResourceManager.GetString("str3657", resourceCulture);
            }
        }
        internal static string str3658 {
            get {
                return ResourceManager.GetString("str3658", resourceCulture);
            }
        }
        internal static string str3659 {
            get {
                return ResourceManager.GetString("str3659", resourceCulture);
            }
        }
        internal static string str366 {
            get {
                return ResourceManager.GetString("str366", resourceCulture);
            }
        }
        internal static string str3660 {
            get {
                return ResourceManager.GetString("str3660", resourceCulture);
            }
        }
        internal static string str3661 {
            get {
                return ResourceManager.GetString("str3661", resourceCulture);
            }
        }
        internal static string str3662 {
            get {
                return ResourceManager.GetString("str3662", resourceCulture);
            }
        }
        internal static string str3663 {
            get {
                return ResourceManager.GetString("str3663", resourceCulture);
            }
        }
        internal static string str3664 {
            get {
                return ResourceManager.GetString("str3664", resourceCulture);
            }
        }
        internal static string str3665 {
            get {
                return ResourceManager.GetString("str3665", resourceCulture);
            }
        }
    }
}
